/*
 * A response whose data holds a UserQuestionInfo, a pair of strings key and question declared
 * alongside it.
 */
namespace ProjectCore.Protocol.UserProtocol
{
    public class UserQuestionResponse:ResponseBase
    {
        public UserQuestionInfo data
        {
            get;
            set;
        }
    }
    public class UserQuestionInfo
    {
        public string key
        {
            get;
            set;

        }
        public string question
        {
            get;
            set;

        }
    }
}
