/*
 * Request and response shapes for a mobile code call; the response adds nothing to ResponseBase.
 */
namespace ProjectCore.Protocol.UserProtocol
{
    //Request
    public class MobileCodeRequst
    {
        public string mobile { get; set; }
        public string email { get; set; }
    }

    //Response
    public class MobileCodeResponse : ResponseBase
    {
       
    }

}
