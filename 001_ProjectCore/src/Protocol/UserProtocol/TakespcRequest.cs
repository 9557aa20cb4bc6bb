/*
 * Request carrying source, user_id and token; its response adds nothing to ResponseBase.
 */
namespace ProjectCore.Protocol.UserProtocol
{
    public class TakespcRequest
    {
        public string source { set; get; }
        public string user_id { set; get; }
        public string token { set; get; }
    }
    public class TakespcResponse : ResponseBase
    {
        
    }
}
