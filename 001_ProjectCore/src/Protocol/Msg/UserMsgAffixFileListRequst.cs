/*
 * Attachment-list request and response. The request derives from SkyDriveRequstBase and names no
 * method. The response carries a count, the total file size as a string and the AffixFileInfo
 * items.
 */
using System.Collections.ObjectModel;
using ProjectCore.Model;

namespace ProjectCore.Protocol.Msg
{
    /// <summary>
    /// 附件列表请求
    /// </summary>
    public class UserMsgAffixFileListRequst : SkyDriveRequstBase
    {
        public UserMsgAffixFileListRequst()
        {
        }

        /// <summary>
        /// 附件ID
        /// </summary>
        public string attachment_id { set; get; }
        /// <summary>
        /// 为空时，返回帖子的附件，值为reply时，返回回复的附件 值为msg时，返回群消息的附件
        /// </summary>
        public string type { set; get; }
    }

    /// <summary>
    /// 附件列表响应
    /// </summary>
    public class UserMsgAffixFileListResponse:MessageResponseBase
    {
        public int count { get; set; }
        /// <summary>
        /// 附件文件总大小
        /// </summary>
        public string total_file_size { get; set; }
        /// <summary>
        /// Being observable, the list notifies bound views of later adds and removals.
        /// </summary>
        public ObservableCollection<AffixFileInfo> data { get; set; }
    }
}
