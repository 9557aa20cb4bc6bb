namespace ProjectCore.Protocol.Msg
{
    /// <summary>
    /// 读取系统消息列表Topic类
    /// </summary>
    public class TopicListRequst : MethodRequstBase
    {
        /// <summary>
        /// By default asks for the first page of 15 unread topics, with start left at 0. start is a
        /// position in the list, so later pages move it by limit: 0, 15, 30.
        /// </summary>
        public TopicListRequst()
        {
            method = "topic";    
            limit = 15;
            unread = 1;

        }
        /// <summary>
        /// 是否只取未读消息
        /// 1 只取未读信息；
        /// 0 取全部信息；
        /// -1 取已读消息（已读为有paid的）
        /// </summary>
        public int unread { get; set; }
        /// <summary>
        /// 系统消息列表开始位置
        /// </summary>
        public int start { get; set; }
        /// <summary>
        /// 系统消息列表每页长度
        /// </summary>
        public int limit { get; set; }
    }
}
