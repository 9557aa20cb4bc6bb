using System.Collections.ObjectModel;
using System.Runtime.Serialization;

namespace ProjectCore.Model
{
    /// <summary>
    /// 圈子
    /// </summary>
    [DataContract]
    public class CircleInfo : ItemInfo
    {
        /// <summary>
        /// 圈子ID，唯一 
        /// </summary>
        [DataMember]
        public string gid { get { return Id; } set { Id = value; } }
       
        /// <summary>
        /// 圈子名称，不能为空
        /// </summary>
        [DataMember]
        public string name { get { return Name; } set { Name = value; } }
       
        /// <summary>
        /// 圈内分享个数
        /// </summary>
        [DataMember]
        public string file_share_count { get; set; }
       
        /// <summary>
        /// 圈内分享的文档大小（单位字节)  
        /// </summary>
        [DataMember]
        public string file_share_size { get; set; }
       
        /// <summary>
        /// 圈内讨论主题总数
        /// </summary>
        [DataMember]
        public string  subject_count{ get; set; }
        /// <summary>
        /// 今天发布主题数量
        /// </summary>
        [DataMember]
        public string subject_count_today { get; set; }
       
        /// <summary>
        /// 圈子主页被浏览次数
        /// </summary>
        [DataMember]
        public string browse_count { get; set; }

        /// <summary>
        /// 圈子头像大小图key,逗号间隔
        /// </summary>
        [DataMember]
        public string avatar { get; set; }
       
        /// <summary>
        /// 圈子成员,逗号间隔
        /// </summary>
        [DataMember]
        public string members { get; set; }
        /// <summary>
        /// 创建时间,距离现在多少时间 例如  2分钟前
        /// </summary>
        [DataMember]
        public string create_time_s { get; set; }

        /// <summary>
        /// 创建时间
        /// </summary>
        [DataMember]
        public string create_time { get; set; }

        /// <summary>
        /// 主题列表
        /// </summary>
        [DataMember]
        public ObservableCollection<SubjectInfo> Subjects
        {
            get { return _subjects; }
            // Raises the change notice only when the whole collection is replaced, and even when
            // the same instance is set again. Adding or removing items raises the collection's own
            // events instead.
            set
            {
                // The field is set before the notice, so handlers read the new list.
                _subjects = value;
                NotifyPropertyChanged("Subjects");
            }
        }

        /// <summary>
        /// 主题列表
        /// </summary>
        private ObservableCollection<SubjectInfo> _subjects;

        /// <summary>
        /// A plain public field without DataMember, so data contract serialization leaves it out
        /// and bindings get no change notice for it.
        /// </summary>
        public bool refresh;
    }
}
