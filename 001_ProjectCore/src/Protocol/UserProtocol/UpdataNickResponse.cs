using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;

namespace ProjectCore.Protocol.UserProtocol
{
    /// <summary>
    /// 更新昵称的响应
    /// </summary>
    public class UpdataNickResponse:ResponseBase
    {
       
    }
}
