namespace ProjectCore.Protocol.SkyDriveProtocol
{
    /// <summary>
    /// Deletes folders (cids) and files (file_ids) of one area and folder in one call.
    /// </summary>
    public class DestroyAllRequest
    {
        public string source { get; set; }
        public string user_id { get; set; }
        public string cids { get; set; }
        public string file_ids { get; set; }
        public string aid { get; set; }
        public string cid { get; set; }
    }
}
