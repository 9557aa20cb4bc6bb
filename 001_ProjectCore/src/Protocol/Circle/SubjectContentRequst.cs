/*
 * Request for the subjectContent method, naming a subject by tid within circle gid.
 */
namespace ProjectCore.Protocol.Circle
{
    public class SubjectContentRequst:MethodRequstBase
    {
        public SubjectContentRequst()
        {
            method = "subjectContent";
        }
        public string gid { set; get; }
        public string tid { set; get; }
    }
}
