using System.Linq.Expressions;
using System.Runtime.Serialization;

namespace ProjectCore.Model
{
    /// <summary>
    /// 系统消息(Notice)
    /// </summary>
    [DataContract]
    public class SysMsgInfo : MsgBase
    {
        /// <summary>
        /// 消息ID
        /// </summary>
        [DataMember]
        public string notice_id { get { return id; } set { id = value; } }
        
        /// <summary>
        /// 发送时间
        /// </summary>
        [DataMember]
        public string send_time { get { return create_time; } set { create_time = value; } }
        
        /// <summary>
        /// 是否已读：1-未读，2-已读
        /// </summary>
        [DataMember]
        public string type { get; set; }

        /// <summary>
        /// 处理结果
        /// </summary>
        [DataMember]
        public string deal_result { get; set; }
        /// <summary>
        /// 处理时间
        /// </summary>
        [DataMember]
        public string  deal_time{ get; set; }
        /// <summary>
        /// 优先级，1-普通，2-重要
        /// </summary>
        [DataMember]
        public string priority { get; set; }
        /// <summary>
        /// 已读时间
        /// </summary>
        [DataMember]
        public string  read_time{ get; set; }
        /// <summary>
        /// 已读状态，1未读   2已读
        /// </summary>
        [DataMember]
        public string is_read { get; set; }
    }
}
