/*
 * A request carrying an attachment id, and a response that adds nothing to its base.
 */
namespace ProjectCore.Protocol.Msg
{
    public class ResaveFileToSkyDriveRequst : SkyDriveRequstBase
    {
        public string attachment_id { get; set; }
    }

    public class ResaveFileToSkyDriveResponse : MessageResponseBase
    {

    }
}
