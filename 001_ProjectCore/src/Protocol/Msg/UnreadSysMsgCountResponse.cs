
namespace ProjectCore.Protocol.Msg
{
    /// <summary>
    /// 读取系统消息未读总数响应类
    /// </summary>
    public class UnreadSysMsgCountResponse : MessageResponseBase
    {
        /// <summary>
        /// 未读消息总数
        /// </summary>
        public int count { get; set; }
    }
}
