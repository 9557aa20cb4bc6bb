/*
 * Response base types carrying state, error, error_code and request; MessageResponseBase adds
 * message, which reads and writes the same value as error, so setting either changes both.
 */
namespace ProjectCore.Protocol
{
    /// <summary>
    /// 基础回复类
    /// </summary>
    public class ResponseBase
    {
        public bool state { get; set; }

        public string error { get; set; }

        public int error_code { get; set; }


        public string request { get; set; }
        
    }

    /// <summary>
    /// 基础消息回复类
    /// </summary>
    public class MessageResponseBase : ResponseBase
    {
        /// <summary>
        /// 消息头
        /// </summary>
        public string message 
        {
            get { return error; }
            set { error=value; }
        }
        
    }
}
