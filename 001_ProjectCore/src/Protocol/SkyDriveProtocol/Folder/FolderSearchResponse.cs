/*
 * Folder search reply that wraps a FolderSearchData in data. Callers read data.bingo_cid, so data
 * must be non-null before that read.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;

namespace ProjectCore.Protocol.SkyDriveProtocol.Folder
{
    /// <summary>
    /// 捜索文件夹的返回
    /// </summary>
    public class FolderSearchResponse : ResponseBase
    {
        public FolderSearchData data { get; set; }
    }

    /// <summary>
    /// 捜索文件夹的返回，bingo_cid：找到文件夹，如果值为空为没有找到
    /// </summary>
    public class FolderSearchData
    {
        public string bingo_cid { get; set; }
    }
}
