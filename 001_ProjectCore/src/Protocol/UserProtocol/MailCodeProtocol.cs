namespace ProjectCore.Protocol.UserProtocol
{
    /// <summary>
    /// Adds no fields; the request holds only what SkyDriveRequstBase carries.
    /// </summary>
    public class MailCodeRequst : SkyDriveRequstBase
    {
    }

    public class MailCodeResponse : ResponseBase
    {
    }
}
