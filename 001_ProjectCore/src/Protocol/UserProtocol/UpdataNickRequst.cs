/*
 * Nickname update request: SkyDriveRequstBase's fields plus nick_name, the new name to send.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;

namespace ProjectCore.Protocol.UserProtocol
{
    /// <summary>
    /// 更新昵称的请求
    /// </summary>
    public class UpdataNickRequst : SkyDriveRequstBase
    {
        public string nick_name { get; set;}
    }
}
