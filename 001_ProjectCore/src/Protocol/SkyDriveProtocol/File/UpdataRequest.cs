namespace ProjectCore.Protocol.SkyDriveProtocol.File
{
    /// <summary>
    /// Updates a file's name and description. file_id picks the file, and cid is the content
    /// category from the field comments.
    /// </summary>
    public class UpdataRequest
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
        /// 资源库匯入 的內容分类(資料庫分類)
        /// </summary>
        public string cid { get; set; }

        /// <summary>
        /// 档案编号
        /// </summary>
        public string file_id { get; set; }

        /// <summary>
        /// 文件名称
        /// </summary>
        public string file_name { get; set; }

        /// <summary>
        /// 文件說明
        /// </summary>
        public string file_desc { get; set; }
    }
}
