using System.Collections.ObjectModel;

using ProjectCore.Model;

namespace ProjectCore.Protocol.Msg
{
    public class SysMsgListRequst : MethodRequstBase
    {
        /// <summary>
        /// By default this calls the notice method for unread messages, starting at position 0.
        /// </summary>
        public SysMsgListRequst()
        {
            method = "notice";
            // The int value 1 is used here to select unread messages.
            unread = 1;        //默认取未读的
        }
        /// <summary>
        /// 起始位置
        /// </summary>
        public int start { set; get; }
        /// <summary>
        /// 信息类型（未读unread 已读read 全部all,默认未读unread）
        /// </summary>
        public int unread { set; get; }
    }

    /// <summary>
    /// count is the total number of messages, while data holds only the entries returned in this
    /// response.
    /// </summary>
    public class SysMsgListResponse : MessageResponseBase
    {
        /// <summary>
        /// 消息总数
        /// </summary>
        public int count { set; get; }
        /// <summary>
        /// 返回条数限制
        /// </summary>
        public int limit { set; get; }
        /// <summary>
        /// 所有系统消息列表
        /// </summary>
        public ObservableCollection<SysMsgInfo> data { set; get; }
    }
}
