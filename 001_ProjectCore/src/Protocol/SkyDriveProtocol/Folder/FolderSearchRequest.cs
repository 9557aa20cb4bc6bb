/*
 * Plain data for a folder search request, holding source, user_id, aid, cid and cname strings; it
 * has no base class and no logic.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;

namespace ProjectCore.Protocol.SkyDriveProtocol.Folder
{
    /// <summary>
    /// 对文件夹进行捜索
    /// </summary>
    public class FolderSearchRequest
    {
        public string source { get; set; }
        public string user_id { get; set; }
        public string aid { get; set; }
        public string cid { get; set; }
        public string cname { get; set; }
    }
}
