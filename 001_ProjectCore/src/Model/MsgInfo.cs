/*
 * Serializable model of one message between two users, with sender and recipient fields,
 * attachment details, images and pictures. msg_id reads and writes the base id, so the serialized
 * msg_id fills the shared identifier. Only AffixFileList raises a change notification when it is
 * assigned. The other auto-properties change silently, so a view bound to them will not refresh
 * after a later assignment. Attachment count and size are strings here.
 */
using System.Runtime.Serialization;
using System.Collections.ObjectModel;

namespace ProjectCore.Model
{
    [DataContract]
    public class MsgInfo : MsgBase
    {
        /// <summary>
        /// Assigning msg_id writes straight into base.id; there is no separate field.
        /// </summary>
        [DataMember]
        public string msg_id
        {
            get { return base.id; }
            set { base.id = value; }
        }
        [DataMember]
        public string topic_id { get; set; }

        [DataMember]
        public string from_user_id { get; set; }

        [DataMember]
        public string from_user_name { get; set; }

        [DataMember]
        public string to_user_id { get; set; }

        [DataMember]
        public string to_user_name { get; set; }

        [DataMember]
        public string from_user_face { get; set; }

        [DataMember]
        public string attachment_id { get; set; }

        [DataMember]
        public string attachment_count { get; set; }

        [DataMember]
        public string attachment_size { get; set; }

        [DataMember]
        public ObservableCollection<string> images { get; set; }

        [DataMember]
        public ObservableCollection<MsgPicInfo> pics { get; set; }

        /// <summary>
        /// Replacing the list notifies through RaisePropertyChanged. Adding or removing items is
        /// reported by the ObservableCollection's own events instead.
        /// </summary>
        private ObservableCollection<AffixFileInfo> _affixFileList;
        [DataMember]
        public ObservableCollection<AffixFileInfo> AffixFileList
        {
            get
            {
                return _affixFileList;
            }
            set
            {
                _affixFileList = value;
                base.RaisePropertyChanged("AffixFileList");
            }
        }
    }

    /// <summary>
    /// Holds two URLs for one message picture, icon_url and source_url.
    /// </summary>
    public class MsgPicInfo
    {
        public string icon_url { get; set; }

        public string source_url { get; set; }
    }
}
