/*
 * Fields for a destroy call; ids is a single string rather than a list.
 */
namespace ProjectCore.Protocol.SkyDriveProtocol.File
{
    public class DestroyRequest
    {
        public string source { get; set; }

        public string user_id { get; set; }
        public string aid { get; set; }
        public string cid { get; set; }
        public string ids { get; set; }
    }
}
