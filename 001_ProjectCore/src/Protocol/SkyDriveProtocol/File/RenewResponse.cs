using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;

namespace ProjectCore.Protocol.SkyDriveProtocol.File
{
    /// <summary>
    /// 复制文件
    /// </summary>
    public class RenewResponse : ResponseBase
    {
        
    }
}
