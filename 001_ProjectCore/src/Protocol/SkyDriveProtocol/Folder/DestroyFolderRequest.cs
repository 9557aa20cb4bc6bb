namespace ProjectCore.Protocol.SkyDriveProtocol.Folder
{
    /// <summary>
    /// Deletes several folders in one request. cids joins their IDs with commas, e.g. "12,34".
    /// </summary>
    public class DestroyFolderRequest
    {
        /// <summary>
        /// 终端类型
        /// </summary>
        public string source { get; set; }
        /// <summary>
        /// 用户ID
        /// </summary>
        public string user_id { get; set; }
        /// <summary>
        /// 空间账号
        /// </summary>
        public string aid { get; set; }
        /// <summary>
        /// 文件夹ID列表，通过','分割
        /// </summary>
        public string cids { get; set; }
    }
}
