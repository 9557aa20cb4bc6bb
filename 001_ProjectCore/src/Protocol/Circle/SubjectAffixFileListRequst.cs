using System.Collections.ObjectModel;
using ProjectCore.Model;

namespace ProjectCore.Protocol.Circle
{
    /// <summary>
    /// 帖子附件文件列表请求
    /// </summary>
    public class SubjectAffixFileListRequst : MethodRequstBase
    {
        public SubjectAffixFileListRequst()
        {
            // Fixes the method to "loadFiles". tid, gid, attachment_id and author_uid all start
            // null until the caller sets them.
            method = "loadFiles";
        }
        /// <summary>
        /// 帖子ID
        /// </summary>
        public string tid { set; get; }
        /// <summary>
        /// 圈子ID
        /// </summary>
        public string gid { set; get; }
        /// <summary>
        /// 附件ID
        /// </summary>
        public string attachment_id { set; get; }
        /// <summary>
        /// 作者UID
        /// </summary>
        public string author_uid { set; get; }
    }

    /// <summary>
    /// 帖子附件文件列表响应
    /// </summary>
    public class SubjectAffixFileListResponse : MessageResponseBase
    {
        /// <summary>
        /// Uses the same AffixFileInfo item type as the message attachment list.
        /// </summary>
        public ObservableCollection<AffixFileInfo> data { get; set; }
    }

}
