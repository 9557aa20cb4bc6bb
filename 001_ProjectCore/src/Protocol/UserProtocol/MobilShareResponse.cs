/*
 * Response whose data is a plain string result, on top of ResponseBase.
 */
namespace ProjectCore.Protocol.UserProtocol
{
    public class MobilShareResponse : ResponseBase
    {
        /// <summary>
        /// 操作結果回傳，string格式
        /// </summary>
        public string data { get; set; }
    }
}
