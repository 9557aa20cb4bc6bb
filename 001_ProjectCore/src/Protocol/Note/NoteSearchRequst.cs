/*
 * Note search request that carries nid and the query text q; the response holds the matching
 * NoteInfo items.
 */
using System.Collections.ObjectModel;
using ProjectCore.Model;

namespace ProjectCore.Protocol.Note
{
    public class NoteSearchRequst : SkyDriveRequstBase
    {

        public string nid { set; get; }
        public string q { set; get; }
    }

    public class NoteSearchResponse : MessageResponseBase
    {
        public ObservableCollection<NoteInfo> data { get; set; }
    }
}
