/*
 * Serializable base model for a message: id, subject, title, body, creation time, icon and a
 * new-message flag. Setting subject, body or new_msg raises PropertyChanged through
 * AppUtil.ExecuteOnUI; the other properties are plain. The KnownType list lets the data contract
 * serializer accept TopicInfo, SysMsgInfo and MsgInfo instances where MsgBase is declared.
 */
using System;
using System.ComponentModel;
using System.Runtime.Serialization;
using ProjectBase.Util;

namespace ProjectCore.Model
{
    [DataContract]
    [KnownType(typeof(TopicInfo))]
    [KnownType(typeof(SysMsgInfo))]
    [KnownType(typeof(MsgInfo))]
    public class MsgBase:INotifyPropertyChanged
    {
        #region 事件
        public event PropertyChangedEventHandler PropertyChanged;
        #endregion

        #region 实现
        /// <summary>
        /// Copies the handler before the null check so a concurrent unsubscribe cannot leave a null
        /// delegate to invoke.
        /// </summary>
        protected virtual void RaisePropertyChanged(String propertyName)
        {
            var handler = PropertyChanged;
            if (handler != null)
            {
                AppUtil.ExecuteOnUI(() => handler(this, new PropertyChangedEventArgs(propertyName)));

            }
        }

        #endregion


        #region 属性
        /// <summary>
        /// 唯一编号
        /// </summary>
        [DataMember]
        public virtual string id { get; set; }
        /// <summary>
        /// 标题
        /// </summary>
        protected string _subject;
        [DataMember]
        public virtual string subject
        {
            get { return _subject; }
            // Raises on every assignment, even when the value is unchanged.
            set
            {
                _subject = value;
                RaisePropertyChanged("subject");
            }
        }

        /// <summary>
        /// 标题
        /// </summary>
        [DataMember]
        public virtual string title { get; set; }


        protected string _body;
        /// <summary>
        /// 消息体
        /// </summary>
        [DataMember]
        public virtual string body
        {
            get { return _body; }
            set
            {
                _body = value;
                RaisePropertyChanged("body");
            }
        }

        [DataMember]
        public virtual string create_time { get; set; }
        #endregion
        [DataMember]
        public virtual string icon { get; set; }

        protected bool _newmsg;
        /// <summary>
        /// The change notification uses the same name as the property, so bindings to new_msg
        /// update.
        /// </summary>
        [DataMember]
        public bool new_msg
        {
            get { return _newmsg; }
            set
            {
                _newmsg = value;
                RaisePropertyChanged("new_msg");
            }
        }
    }
}
