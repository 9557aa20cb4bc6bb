/*
 * Upload call shapes: the request carries cookie, aid and cid strings, and the response adds
 * message and code strings to ResponseBase.
 */
namespace ProjectCore.Protocol.SkyDriveProtocol.File
{
    public class UpLoadRequest
    {
        public string cookie { get; set; }
        public string aid { get; set; }
        public string cid { get; set; }
    }
    
    public class UpLoadResponse : ResponseBase
    {
        public string message { get; set; }
        public string code { get; set; }
    }
}
