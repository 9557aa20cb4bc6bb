/*
 * Plain data for a file copy request: source, user_id, aid, cid and ids strings, with no base
 * class and no logic.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;

namespace ProjectCore.Protocol.SkyDriveProtocol.File
{
    /// <summary>
    /// 复制文件
    /// </summary>
    public class RenewRequest
    {
        public string source { get; set; }
        public string user_id { get; set; }
        public string aid { get; set; }
        public string cid { get; set; }
        public string ids { get; set; }
    }
}
