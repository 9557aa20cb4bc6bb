/*
 * Response type carrying a nid string on top of the MessageResponseBase fields.
 */
using ProjectCore.Protocol;

namespace ProjectCore.Protocol.Note
{
    public class CreatNoteResponse : MessageResponseBase
    {
        /// <summary>
        /// 云便笺id
        /// </summary>
        public string nid { get; set; }

       
    }
}
