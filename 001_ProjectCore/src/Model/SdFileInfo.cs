/*
 * Maps a file record whose serialized names differ (file_id, file_size, file_name,
 * real_user_ptime, url) onto the FileInfoBase properties by overriding them with renamed data
 * members, so callers keep reading Id, Size_L, Name, LastUpdataTime and Url. Name, LastUpdataTime
 * and file_description notify when set; the other added fields are plain. Properties without
 * DataMember, such as file_type, ptime, user_id, sha1 or isEmailShare, are not serialized under
 * the data contract. MobileShareInfo adds mobile, from_mobile, share_id and code.
 */
using System.Runtime.Serialization;

namespace ProjectCore.Model
{
    [DataContract]
    public class SdFileInfo : FileInfoBase<FloderInfo>
    {
        [DataMember(Name = "file_id")]
        public override string Id { get; set; }

        [DataMember(Name = "file_size")]
        public override long Size_L { get; set; }
        private string _name;

        [DataMember(Name = "file_name")]
        public override string Name
        {
            get { return _name; }
            set
            {
                _name = value;
                NotifyPropertyChanged("Name");
            }
        }

        private string file_time;

        [DataMember(Name = "real_user_ptime")]
        public override string LastUpdataTime
        {
            get { return file_time; }
            set
            {
                file_time = value;
                NotifyPropertyChanged("LastUpdataTime");
            }

        }

        private string _description;
        [DataMember]
        public string file_description
        {
            get { return _description; }
            set
            {
                _description = value;
                NotifyPropertyChanged("file_description");
            }
        }

        /// <summary>
        /// 用来表示外链或者文件的下载地址
        /// </summary>
        [DataMember(Name = "url")]
        public override string Url { get; set; }

        /// <summary>
        /// Not a data member, and separate from the inherited Type, which marks folders with "d".
        /// </summary>
        public string file_type { get; set; }
        [DataMember]
        public string category_id { get; set; }
        [DataMember]
        public string area_id { get; set; }
        [DataMember]
        public string pick_code { get; set; }
        public string pick_time { get; set; }
        public string ptime { get; set; }
        public string user_ptime { get; set; }
        public string user_id { get; set; }

        public string user_ip { get; set; }
        public string user_utime { get; set; }

        /// <summary>
        /// A string, kept apart from the inherited bool FileShare; nothing here copies one into the
        /// other.
        /// </summary>
        [DataMember]
        public string is_share { get; set; }
        [DataMember]
        public string ico { get; set; }
        public string sha1 { get; set; }
        public string download_count { get; set; }
        public string imageUri { get; set; }
        public bool isEmailShare { get; set; }

    }

    public class MobileShareInfo : SdFileInfo
    {
        [DataMember]
        public string from_mobile { get; set; }
        [DataMember]
        public string mobile { get; set; }
        [DataMember]
        public string share_id { get; set; }
        [DataMember]
        public string code { get; set; }
    }


}
