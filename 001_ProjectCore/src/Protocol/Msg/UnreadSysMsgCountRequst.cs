/*
 * Request for the unread method, with cate preset to notice. Unless cate is changed, it asks for
 * the unread system-notice count.
 */
namespace ProjectCore.Protocol.Msg
{
    /// <summary>
    /// 读取系统消息未读总数请求类
    /// </summary>
    public class UnreadSysMsgCountRequst : MethodRequstBase
    {
        public UnreadSysMsgCountRequst()
        {
            method = "unread";
            cate = "notice";

        }
        /// <summary>
        /// 消息分类
        /// </summary>
        public string cate { get; set; }
    }
}
