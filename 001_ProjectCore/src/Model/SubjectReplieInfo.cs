/*
 * Holds one reply in a discussion thread as a data-contract model, with nested replies, image
 * references and attached files. The setters for comments and AffixFileList call the inherited
 * NotifyPropertyChanged, so a bound view refreshes when either collection object is replaced.
 * Items added to or removed from an existing collection are reported by the ObservableCollection
 * itself.
 */
using System.Runtime.Serialization;
using System.Collections.ObjectModel;

namespace ProjectCore.Model
{
    [DataContract]
    public class SubjectReplieInfo : ItemInfo
    {
        private ObservableCollection<SubjectReplieInfo> _comments;
        private ObservableCollection<AffixFileInfo> _affixFileList;

        /// <summary>
        /// id has no DataMember attribute, so the data contract serializer skips it. It only
        /// forwards reads and writes to the inherited Id, giving Id this lower-case alias.
        /// </summary>
        public string id
        {
            get
            {
                return Id;
            }
            set
            {
                Id = value;
            }
        }

        /// <summary>
        /// 创建者ID
        /// </summary>
        [DataMember]
        public string creator_id
        {
            get;
            set;
        }

        [DataMember]
        public string creator_name
        {
            get;
            set;
        }

        /// <summary>
        /// 回复主题contnet
        /// </summary>
        [DataMember]
        public string content
        {
            get;
            set;
        }

        [DataMember]
        public string create_time
        {
            get;
            set;
        }


        [DataMember]
        public string create_time_s
        {
            get;
            set;
        }

        /// <summary>
        /// 内部评论
        /// </summary>
        [DataMember]
        public ObservableCollection<SubjectReplieInfo> comments
        {
            // Replies nested under this one are of the same type, so a thread can nest to any
            // depth.
            get { return _comments; }
            set
            {
                _comments = value;
                // Fires only when the whole collection is swapped, not when its contents change.
                NotifyPropertyChanged("comments");
            }
        }

        /// <summary>
        /// 图片
        /// </summary>
        [DataMember]
        public ObservableCollection<string> images
        {
            // Unlike comments and AffixFileList, this is a plain auto property, so assigning a new
            // collection raises no change notification.
            get;
            set;
        }


        /// <summary>
        /// 附件
        /// </summary>
        [DataMember]
        public ObservableCollection<AffixFileInfo> AffixFileList
        {
            get { return _affixFileList; }
            set
            {
                _affixFileList = value;
                NotifyPropertyChanged("AffixFileList");
            }
        }

    }


}
