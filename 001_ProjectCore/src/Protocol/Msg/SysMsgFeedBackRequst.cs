/*
 * Request and reply for answering a system notice. The request fixes method to "deal" and carries
 * the notice id and the chosen result. The reply adds nothing to MessageResponseBase.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace ProjectCore.Protocol.Msg
{
    public class SysMsgFeedBackRequst : MethodRequstBase
    {
        public SysMsgFeedBackRequst()
        {
            // Set only here, so every new request targets the same method value unless a caller
            // overwrites it.
            method = "deal";
        }

        /// <summary>
        /// 系统消息编号
        /// </summary>
        public string notice_id
        {
            get;
            set;
        }

        /// <summary>
        /// 操作 0--接受 1--拒绝
        /// </summary>
        public int result
        {
            get;
            set;
        }
    }

    public class SysMsgFeedBackResponse : MessageResponseBase
    {
        public SysMsgFeedBackResponse()
        {

        }
    }
}
