namespace ProjectCore.Protocol.SkyDriveProtocol.File
{
    /// <summary>
    /// Moves or copies the items in ids, a comma-separated list, from aid and cid to to_aid and
    /// to_cid. cp is 1 for copy and 0 for move. Being an int, it defaults to 0, so a request that
    /// never sets cp is a move.
    /// </summary>
    public class FileMoveRequest
    {
        /// <summary>
        /// 来源：wp
        /// </summary>
        public string source { get; set; }
        /// <summary>
        /// 使用者ID
        /// </summary>
        public string user_id { get; set; }
        /// <summary>
        /// 原相册ID
        /// </summary>
        public string aid { get; set; }
        /// <summary>
        /// 原相册中，原歌曲ID
        /// </summary>
        public string cid { get; set; }
        /// <summary>
        /// 原相册中原歌曲的歌曲id集合，中间用逗号隔开
        /// </summary>
        public string ids { get; set; }
        /// <summary>
        /// 目标相册Id
        /// </summary>
        public string to_aid { get; set; }
        /// <summary>
        /// 目标相册中歌曲ID
        /// </summary>
        public string to_cid { get; set; }
        /// <summary>
        /// 是否复制操作 (1-复制，0-移动)
        /// </summary>
        public int cp { get; set; }
    }
}
