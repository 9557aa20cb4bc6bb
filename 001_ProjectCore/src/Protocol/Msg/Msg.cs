/*
 * Two request and response pairs. Each constructor fixes the method name, and unread also defaults
 * cate to "inbox", which callers may change.
 */
using ProjectCore.Model;

namespace ProjectCore.Protocol.Msg
{
    public class UnreadUserMsgCountRequst : MethodRequstBase
    {
        public UnreadUserMsgCountRequst()
        {
            method = "unread";
            cate = "inbox";
        }
        
        public string cate { get; set; }
    }

    public class UnreadUserMsgCountResponse : MessageResponseBase
    {
        /// <summary>
        /// Number of unread messages for the category that was asked for.
        /// </summary>
        public int count { get; set; }
    }

    public class SysMsgInfoRequst : MethodRequstBase
    {
        public SysMsgInfoRequst()
        {
            method = "notice_content";
        }
        public string notice_id { get; set; }
    }

    public class SysMsgInfoResponse : MessageResponseBase
    {
        public SysMsgInfo content { get; set; }
    }
}
