namespace ProjectCore.Protocol.UserProtocol
{
    /// <summary>
    /// 修改密码请求类
    /// </summary>
    public class UpdataPasswordRequst: SkyDriveRequstBase 
    {
        /// <summary>
        /// 登录密码 全1~32
        /// </summary>
        public string passwd { get; set; }
        /// <summary>
        /// 	旧密码登录密码 全1~32
        /// </summary>
        public string old_passwd { get; set; }
        /// <summary>
        /// 安全问题
        /// </summary>
        public string question { get; set; }  
        /// <summary>
        /// 安全问题答案
        /// </summary>
        public string answer { get; set; }
    }
}
