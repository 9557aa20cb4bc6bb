/*
 * Folder update reply that adds a CategoryInfo to ResponseBase, held in a public field named data
 * rather than a property.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using ProjectCore.Model;
namespace ProjectCore.Protocol.SkyDriveProtocol.Folder
{
    public class UpdataFolderResponse : ResponseBase
    {
        /// <summary>
        /// 子目录
        /// </summary>
        public CategoryInfo data;
    }
}
