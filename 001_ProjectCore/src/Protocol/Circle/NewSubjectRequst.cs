
/*
 * Request body for the "addSubject" method: a group id, HTML content, and string fields that the
 * remarks say matter only when an attachment is present.
 */
namespace ProjectCore.Protocol.Circle
{
    public class NewSubjectRequst : MethodRequstBase
    {
        public NewSubjectRequst()
        {
            // The method name is fixed in the constructor, so every instance carries addSubject in
            // the method field inherited from MethodRequstBase.
            method = "addSubject";
        }
        /// <summary>
        /// 小组id
        /// </summary>
        public string gid { get; set; }

        /// <summary>
        /// 内容，html格式
        /// </summary>
        public string content { get; set; }

        /// <summary>
        /// 文件名（当有附件的时候该字段才有效）
        /// </summary>
        public string title { get; set; }

        /// <summary>
        /// 加密后的文件名（当有附件的时候该字段才有效）
        /// </summary>
        public string sha1 { get; set; }

        public string pickcode { get; set; }

        public string file_id { get; set; }

        public string aid { get; set; }

        public string cid { get; set; }
    }
}
