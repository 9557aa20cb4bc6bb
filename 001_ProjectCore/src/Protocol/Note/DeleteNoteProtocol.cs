/*
 * A note deletion request carrying nid, and an empty response type.
 */
namespace ProjectCore.Protocol.Note
{
    public class DeleteNoteRequst  : SkyDriveRequstBase
    {
        public string nid { get; set; }
    }

    public class DeleteNoteResponse : MessageResponseBase
    {

    }
}
