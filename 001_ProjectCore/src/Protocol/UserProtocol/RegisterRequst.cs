/*
 * Request and reply for registering an account. The request carries account, passwd and code, and
 * the reply adds nothing to ResponseBase. UserService posts the request to CommonUrl + Register
 * and raises RegisterComplete when the reply arrives.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using ProjectCore.Model;

namespace ProjectCore.Protocol.UserProtocol
{
    /// <summary>
    /// 用户注册请求
    /// </summary>
    public class RegisterRequst
    {
        public RegisterRequst()
        {
        }

        public string account
        {
            get;
            set;
        }

        public string passwd
        {
            get;
            set;
        }

        public string code
        {
            get;
            set;
        }
    }

    /// <summary>
    /// 用户注册回复
    /// </summary>
    public class RegisterResponse : ResponseBase
    {
        public RegisterResponse()
        {

        }
    }      
}
