namespace ProjectCore.Protocol.SkyDriveProtocol.File
{
    /// <summary>
    /// Sends one shared item to the address in email. The field note limits content to 199
    /// characters of text, letters, hyphens, underscores and spaces; nothing in this class checks
    /// that.
    /// </summary>
    public class MailShareRequst: SkyDriveRequstBase 
    {
        /// <summary>
        /// 相册ID
        /// </summary>
        public string aid { get; set; }
        /// <summary>
        /// 相册内音乐ID
        /// </summary>
        public string cid { get; set; }
        /// <summary>
        /// 文件id
        /// </summary>
        public string file_id { get; set; }
        /// <summary>
        /// 邮箱地址
        /// </summary>
        public string email { get; set; }
        /// <summary>
        /// 199文字、字母、中划线、下划线以及空格
        /// </summary>
        public string content { get; set; }
    }
}
