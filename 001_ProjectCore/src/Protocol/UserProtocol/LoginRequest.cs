using ProjectCore.Protocol;

namespace ProjectCore.Protocol.UserProtocol
{
    /// <summary>
    /// sign is the MD5 of email, password, _time and key joined in that order. _time must be the
    /// same string that is sent.
    /// </summary>
    public class LoginRequest
    {
        /// <summary>
        /// 用户邮箱或手机号码
        /// </summary>
        public string account { get; set; }

        /// <summary>
        /// 时间戳
        /// </summary>
        public string _time { get; set; }

        /// <summary>
        /// 字符串 [ 邮箱 + 密码 + 时间戳 + 密钥 ] 的MD5值
        /// </summary>
        public string sign { get; set; }

        public string os_ver { get; set; }

        public string m_type { get; set; }

        public string n_type { get; set; }
    }
}
