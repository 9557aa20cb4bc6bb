/*
 * Data contract for one topic, built on MsgBase. Several properties are aliases for inherited
 * fields, so the serialized names differ from the fields that other code reads. topic_id maps to
 * id, user_name to title and user_face to icon. The topic's replies are held as an observable list
 * of MsgInfo.
 */
using System.Collections.ObjectModel;
using System.Runtime.Serialization;

namespace ProjectCore.Model
{
    [DataContract]
    public class TopicInfo : MsgBase
    {
        /// <summary>
        /// 消息集合ID
        /// </summary>
        [DataMember]
        public string msg_id { get; set; }
        /// <summary>
        /// 消息ID,等同于父类的ID
        /// </summary>
        [DataMember]
        public string topic_id
        {
            // Reads and writes the inherited id, so topic_id and id are one value and setting
            // either changes both.
            get
            {
                return id;
            }
            set
            {
                id = value;
            }
        }

        /// <summary>
        /// 评论数
        /// </summary>
        [DataMember]
        public int replies { get; set; }

        /// <summary>
        /// 作者
        /// </summary>
        [DataMember]
        public string user_name
        {
            // The author name is kept in the inherited title field, so anything that shows title
            // shows this name.
            get { return title; }
            set { title = value; }
        }

        /// <summary>
        /// 头像
        /// </summary>
        [DataMember]
        public string user_face
        {
            // The avatar is kept in the inherited icon field in the same way.
            get { return icon; }
            set { icon = value; }
        }
        /// <summary>
        /// 内容类型
        /// </summary>
        [DataMember]
        public string box_type { get; set; }

        /// <summary>
        /// 签名
        /// </summary>
        [DataMember]
        public string sign { get; set; }

        /// <summary>
        /// 时间搓
        /// </summary>
        [DataMember]
        public string stime { get; set; }
        /// <summary>
        /// 用户ID
        /// </summary>
        [DataMember]
        public string user_id { get; set; }

        /// <summary>
        /// 对答列表
        /// </summary>
        [DataMember]
        public ObservableCollection<MsgInfo> MsgList
        {
            get; set;
        }

        /// <summary>
        /// 是否是历史记录
        /// </summary>
        public bool history
        {
            set; get;
        }

        /// <summary>
        /// Neither Loop nor history carries [DataMember], so DataContractSerializer leaves both
        /// out; they hold client-side state only.
        /// </summary>
        public bool Loop
        {
            get;
            set;
        }
    }
}
