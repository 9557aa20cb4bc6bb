/*
 * Request with source, a numeric user_id, user name and email; the response declares no fields
 * beyond ResponseBase.
 */
namespace ProjectCore.Protocol.UserProtocol
{
    public class WeiboRequest
    {
        public string source { set; get; }
        public long user_id { set; get; }
        public string user_name { set; get; }
        public string email { set; get; }
    }

    public class WeiboResponse : ResponseBase
    {
        
    }
}
