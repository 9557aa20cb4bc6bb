/*
 * Request for one note by nid, and a response that carries it in data.
 */
using Newtonsoft.Json;
using ProjectCore.Config;
using ProjectCore.Model;

namespace ProjectCore.Protocol.Note
{
    public class NoteInfoRequst : SkyDriveRequstBase
    {
        public string nid { get; set; }
    }

    public class NoteInfoResponse : MessageResponseBase
    {
        public NoteInfo data { get; set; }

    }
}
