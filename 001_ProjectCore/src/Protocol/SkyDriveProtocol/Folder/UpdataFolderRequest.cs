/*
 * Plain data for a folder update request: source, user_id, aid, cid, pid and name strings, with no
 * base class, defaults or checks.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;

namespace ProjectCore.Protocol.SkyDriveProtocol.Folder
{
    /// <summary>
    /// 更新文件夹
    /// </summary>
    public class UpdataFolderRequest
    {
        public string source { get; set; }
        public string user_id { get; set; }
        public string aid { get; set; }
        public string cid { get; set; }
        public string pid { get; set; }
        public string name { get; set; }
    }
}
