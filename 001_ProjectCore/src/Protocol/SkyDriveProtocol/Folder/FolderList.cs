/*
 * Folder request with source and user_id. The response's data is an ObservableCollection of
 * FloderInfo that raises collection change events for bound lists.
 */
using ProjectCore.Protocol;
using ProjectCore.Model;
using System.Collections.ObjectModel;

namespace ProjectCore.Protocol.SkyDriveProtocol.Folder
{
    public class FolderRequest
    {
        public string source { get; set; }

        public string user_id { get; set; }
    }

    public class FolderResponse : ResponseBase
    {
        public ObservableCollection<FloderInfo> data { get; set; }
    }
}
