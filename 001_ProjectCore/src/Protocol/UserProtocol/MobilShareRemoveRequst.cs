/*
 * Request that names a share by code for user_id and source. The response returns a string data
 * field and a count.
 */
namespace ProjectCore.Protocol.UserProtocol
{
    public class MobilShareRemoveRequst
    {
        public MobilShareRemoveRequst()
        {
        }
        public string user_id { get; set; }
        public string source { set; get; }
        public string code { get; set; }
    }
    public class MobilShareRemoveResponse : ResponseBase
    {
        public string data { get; set; }
        public int count { get; set; }
    }
}
