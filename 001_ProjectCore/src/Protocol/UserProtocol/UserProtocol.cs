using Newtonsoft.Json;
using ProjectCore.Model;

namespace ProjectCore.Protocol.UserProtocol
{
    /// <summary>
    /// Property names stay lower case because Json.NET uses them as field names.
    /// </summary>
    public class UserInfoRequest
    {
        public string source { get; set; }
        public string user_id { get; set; }
    }

    public class UserInfoResponse : ResponseBase
    {
        /// <summary>
        /// The user fields, named as in the login reply.
        /// </summary>
        public LoginResponse data { get; set; }
    }
}
