namespace ProjectBase.net
{
    /// <summary>
    /// Outcome of an HttpEngine request. None and Um are the same value: success.
    /// </summary>
    public enum ErrorState
    {
        None = 0,
        Um = 0,
        NetworkError = 1,
        HttpError = 2,
        Timeout = 3
    }
}
