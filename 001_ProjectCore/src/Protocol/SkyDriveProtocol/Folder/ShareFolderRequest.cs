/*
 * Folder-share request and response. The request names the user, the account and the folder, and a
 * flag chooses what gets shared. The response wraps a ShareInfo that carries the share's pick_code
 * and folder cid.
 */
namespace ProjectCore.Protocol.SkyDriveProtocol.Folder
{

    public class ShareFolderRequest
    {
        public string source { set; get; }
        /// <summary>
        /// 用户id
        /// </summary>
        public string user_id { set; get; }
        /// <summary>
        /// 公司id,默认为0
        /// </summary>
        public string aid { set; get; }

        /// <summary>
        /// 文件夹id
        /// </summary>
        public string cid { set; get; }
        
        /// <summary>
        /// 文件分享方式 为0时，分享当前文件夹下所有文件（不含子文件夹）;为1时，分享当前文件夹下的所有文件夹；为2时，分享当前文件夹下的所有文件和文件夹
        /// </summary>
        public int flag { set; get; }
    }

    public class ShareFolderResponse:ResponseBase
    {
        public ShareInfo data { set; get; }
    }

    /// <summary>
    /// ShareInfo also derives from ResponseBase, so it inherits the same base members as the outer
    /// response.
    /// </summary>
    public class ShareInfo :ResponseBase
    {
        public string pick_code { set; get; }
        public string cid { set; get; }
    }
}
