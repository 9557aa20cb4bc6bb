namespace ProjectCore.Protocol.UserProtocol
{
    /// <summary>
    /// The address the code is sent to, on top of what SkyDriveRequstBase carries.
    /// </summary>
    public class MailCodeRequst : SkyDriveRequstBase
    {
        public string email { get; set; }
    }

    public class MailCodeResponse : ResponseBase
    {
    }
}
