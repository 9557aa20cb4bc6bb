namespace ProjectCore.Protocol.UserProtocol
{
    /// <summary>
    /// 修改密码 返回类
    /// </summary>
    public class UpdataPasswordResponse : ResponseBase 
    {
    }
}
