/*
 * Serializable model of a discussion subject built on ItemInfo. tid and title are aliases over the
 * base Id and Name, so serializing under these keys fills the shared identity. Most fields keep
 * the raw string form. The counted attachment fields are typed int and long, unlike MsgInfo's
 * strings. Properties with backing fields call NotifyPropertyChanged on every set, so bound views
 * refresh on reassignment. The auto-properties do not notify. Setting content_url also derives the
 * ContentUrl Uri.
 */
using System.Collections.ObjectModel;
using System.Runtime.Serialization;
using System;

namespace ProjectCore.Model
{
    [DataContract]
    public class SubjectInfo : ItemInfo
    {
        /// <summary>
        /// Writes through to base.Id; the subject has no separate id storage.
        /// </summary>
        [DataMember]
        public string tid
        {
            get { return base.Id; }
            set { base.Id = value; }
        }
        /// <summary>
        /// Writes through to base.Name, so title and Name always agree.
        /// </summary>
        [DataMember]
        public string title
        {
            get { return base.Name; }
            set { base.Name = value; }
        }
        [DataMember]
        public string category { get; set; }

        /// <summary>
        /// Flags such as is_top, has_pic and has_file are strings, not bools; callers compare the
        /// text.
        /// </summary>
        [DataMember]
        public string is_top { get; set; }

        [DataMember]
        public string has_pic { get; set; }

        [DataMember]
        public string has_file { get; set; }

        [DataMember]
        public string creator_id { get; set; }

        [DataMember]
        public string creator_name { get; set; }

        /// <summary>
        /// Times appear twice, as create_time and create_time_s; nothing here keeps the pair in
        /// sync.
        /// </summary>
        [DataMember]
        public string create_time { get; set; }

        [DataMember]
        public string create_time_s { get; set; }

        [DataMember]
        public string update_time { get; set; }

        [DataMember]
        public string update_time_s { get; set; }

        [DataMember]
        public string browse_count { get; set; }

        [DataMember]
        public string reply_count { get; set; }

        [DataMember]
        public string count { get; set; }

        [DataMember]
        public string total { get; set; }

        private string _content_url;
        [DataMember]
        public string content_url
        {
            get { return _content_url; }
            set
            {
                _content_url = value;
                this.NotifyPropertyChanged("content_url");
                try
                {
                    ContentUrl = new Uri(value, UriKind.RelativeOrAbsolute);
                }
                catch (Exception) { }

            }
        }

        private Uri _url;

        /// <summary>
        /// ContentUrl is also a data member, so it is serialized alongside the content_url string
        /// it was derived from.
        /// </summary>
        [DataMember]
        public Uri ContentUrl
        {
            get
            {
                return _url;
            }
            set
            {
                _url = value;
                NotifyPropertyChanged("ContentUrl");
            }
        }
        /// <summary>
        /// Integer attachment count, unlike the string count carried by MsgInfo.
        /// </summary>
        private int _attachment_count;
        [DataMember]
        public int attachment_count
        {
            get
            {
                return _attachment_count;
            }
            set
            {
                _attachment_count = value;
                NotifyPropertyChanged("attachment_count");
            }
        }

        private long _attachment_size;
        [DataMember]
        public long attachment_size
        {
            get
            {
                return _attachment_size;
            }
            set
            {
                _attachment_size = value;
                NotifyPropertyChanged("attachment_size");
            }
        }

        /// <summary>
        /// AttachmentSize is a separate string. Setting attachment_size does not update it, nor the
        /// reverse.
        /// </summary>
        private string _attachmentSize;
        [DataMember]
        public string AttachmentSize
        {
            get
            {
                return _attachmentSize;
            }
            set
            {
                _attachmentSize = value;
                NotifyPropertyChanged("AttachmentSize");
            }
        }

        [DataMember]
        public string attachment_id { get; set; }

        private string _content;
        [DataMember]
        public string Content
        {
            get
            {
                return _content;
            }
            set
            {
                _content = value;
                NotifyPropertyChanged("Content");
            }
        }

        /// <summary>
        /// ReplieTotal and ReplieRefresh are auto-properties with no change notification.
        /// </summary>
        [DataMember]
        public int ReplieTotal { get; set; }

        [DataMember]
        public bool ReplieRefresh { get; set; }

        /// <summary>
        /// Assigning a new reply collection notifies; item changes travel through the collection's
        /// own events.
        /// </summary>
        private ObservableCollection<SubjectReplieInfo> _subjectReplies;
        [DataMember]
        public ObservableCollection<SubjectReplieInfo> SubjectReplies
        {
            get
            {
                return _subjectReplies;
            }
            set
            {
                _subjectReplies = value;
                NotifyPropertyChanged("SubjectReplies");
            }
        }

        private ObservableCollection<string> _images;
        [DataMember]
        public ObservableCollection<string> images
        {
            get
            {
                return _images;
            }
            set
            {
                _images = value;
                NotifyPropertyChanged("images");
            }
        }

        private ObservableCollection<AffixFileInfo> _affixFiles;
        [DataMember]
        public ObservableCollection<AffixFileInfo> AffixFiles
        {
            get
            {
                return _affixFiles;
            }
            set
            {
                _affixFiles = value;
                NotifyPropertyChanged("AffixFiles");
            }
        }
    }

}
