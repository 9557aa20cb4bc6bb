/*
 * Carries only source and user_id, both strings that stay null unless set.
 */
namespace ProjectCore.Protocol.UserProtocol
{
    public class SpaceRequest
    {
        public string source
        {
            get;
            set;
        }
        public string user_id
        {
            get;
            set;
        }
    }
}
