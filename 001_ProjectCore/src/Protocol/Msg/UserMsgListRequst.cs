/*
 * Request for message content by msg_id and topic_id, sent under the method name "content". Its
 * response returns a count, a limit and the MsgInfo items.
 */
using System.Collections.ObjectModel;
using ProjectCore.Model;

namespace ProjectCore.Protocol.Msg
{
    public class UserMsgListRequst : MethodRequstBase
    {
        public UserMsgListRequst()
        {
            method = "content";
        }

        public string msg_id { set; get; }
        public string topic_id { set; get; }
    }

    public class UserMsgListResponse : MessageResponseBase
    {
        public int count { get; set; }
        public int limit { get; set; }
        public ObservableCollection<MsgInfo> data { get; set; }
    }
}
