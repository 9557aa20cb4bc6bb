namespace ProjectBase.net
{
    /// <summary>
    /// Outcome of an HttpEngine request. None is success.
    /// </summary>
    public enum ErrorState
    {
        None = 0,
        NetworkError = 1,
        HttpError = 2,
        Timeout = 3
    }
}
