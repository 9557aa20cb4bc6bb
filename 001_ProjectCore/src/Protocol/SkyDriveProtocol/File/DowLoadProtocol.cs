/*
 * Download call shapes: the request names a source, user and file, and the response returns a url
 * field.
 */
namespace ProjectCore.Protocol.SkyDriveProtocol.File
{
    public class DownLoadRequest
    {
        public string source { get; set; }
        public string user_id { get; set; }
        public string file_id { get; set; }
    }
    
    public class DownLoadResponse : ResponseBase
    {
        public string url;
    }
}
