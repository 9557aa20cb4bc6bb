/*
 * Note list request with nid and mark fields, and its response of NoteInfo items. NoteService
 * binds this pair to NoteList as a GET.
 */
using System.Collections.ObjectModel;
using ProjectCore.Model;

namespace ProjectCore.Protocol.Note
{
    public class NoteListRequst : SkyDriveRequstBase
    {
        public string nid { get; set; }

        public string mark { get; set; }
    }
    public class NoteListResponse : MessageResponseBase
    {
        public ObservableCollection<NoteInfo> data { get; set; }
    }
}
