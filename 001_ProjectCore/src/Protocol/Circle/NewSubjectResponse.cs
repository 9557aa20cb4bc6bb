/*
 * Response type adding the tid and attachment_id strings to the MessageResponseBase fields.
 */
using ProjectCore.Protocol;

namespace ProjectCore.Protocol.Circle
{
    public class NewSubjectResponse : MessageResponseBase
    {
        public string tid { get; set; }

        public string attachment_id { get; set; }
    }
}
