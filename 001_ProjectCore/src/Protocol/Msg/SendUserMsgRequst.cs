/*
 * Request data for sending a personal message. The constructor sets the inherited method to
 * "send". The caller fills the sender and receiver ids and names, the body, the aid, cid, file and
 * picture fields, and sign and stime, which nothing here computes.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;

namespace ProjectCore.Protocol.Msg
{
    /// <summary>
    /// 发送个人留言
    /// </summary>
    public class SendUserMsgRequst : MethodRequstBase
    {
        public SendUserMsgRequst()
        {
            this.method = "send";
        }
        public string from_user_id { get; set; }
        public string from_user_name { get; set; }
        public string to_user_id { get; set; }
        public string to_user_name { get; set; }
        public string mobile { get; set; }
        public string file_id { get; set; }
        public string aid { get; set; }
        public string cid { get; set; }
        public string body { get; set; }

        public string sign { get; set; }
        public string stime { get; set; }

        public string pic_pickcode { get; set; }
        public string pic_sha1 { get; set; }
    }
}
