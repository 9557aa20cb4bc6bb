namespace ProjectBase.net
{
    /// <summary>
    /// How the response body is decoded into HttpEngineResult.Data.
    /// </summary>
    public enum HttpResult
    {
        UTF8
    }
}
