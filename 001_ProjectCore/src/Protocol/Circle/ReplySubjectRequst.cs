/*
 * Request carrying tid, gid, content and sha1; the constructor presets its method field to
 * "replySubject".
 */
namespace ProjectCore.Protocol.Circle
{
    public class ReplySubjectRequst : MethodRequstBase
    {
        public ReplySubjectRequst()
        {
            this.method = "replySubject";
        }


        public string tid { get; set; }

        public string gid { get; set; }

        public string content { get; set; }

        public string sha1 { get; set; }

    }
}
