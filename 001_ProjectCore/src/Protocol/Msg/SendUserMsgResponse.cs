/*
 * Reply to sending a personal message: whatever MessageResponseBase carries, plus a msg_id string.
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
    public class SendUserMsgResponse : MessageResponseBase
    {
        public string msg_id { get; set; }
    }
}
