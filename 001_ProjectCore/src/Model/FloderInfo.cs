/*
 * Folder model and the raw category record it is built from. FloderInfo extends
 * FloderBase<FloderInfo>, gives its keys data-contract names (cid, aid, pid, name), calls
 * NotifyPropertyChanged from the Name and FloderShare setters, and can relink its child tree to
 * itself. CategoryInfo holds flat snake_case fields for a folder or a file and copies the relevant
 * subset into a new FloderInfo or SdFileInfo. FloderList and FileList wrap observable collections
 * that start empty.
 */
using System.Collections.ObjectModel;
using System.Runtime.Serialization;

using ProjectBase.Util;

namespace ProjectCore.Model
{
    /// <summary>
    /// 文件夹模型类
    /// </summary>
    [DataContract]
    public class FloderInfo : FloderBase<FloderInfo>
    {
        #region 构造函数

        public FloderInfo()
        {

        }

        #endregion

        /// <summary>
        /// 文件夹ID(系统文件夹才有这个字段)
        /// </summary>
        [DataMember(Name = "cid")]
        public override string Id { get; set; }

        /// <summary>
        /// Serialized as aid and as pid below; ChangeToFloder fills them from area_id and
        /// parent_id.
        /// </summary>
        [DataMember(Name = "aid")]
        public string TypeId { get; set; }

        [DataMember(Name = "pid")]
        public string ParentId { get; set; }
        
        private string _name;
        [DataMember(Name = "name")]
        public override string Name 
        {
            get { return _name; }
            // NotifyPropertyChanged is called on every set, with no check for an unchanged value.
            set
            {
                _name = value;
                NotifyPropertyChanged("Name");
            }
        }

        /// <summary>
        /// 文件夹封面
        /// </summary>
        public string category_cover { get; set; }
        /// <summary>
        /// 文件夹所有的文件个数
        /// </summary>
        public string category_file_count { get; set; }
        /// <summary>
        /// 文件夹描述
        /// </summary>
        public string category_desc { get; set; }

        /// <summary>
        /// Under DataContractSerializer, only members marked DataMember are serialized, so the
        /// plain properties from category_cover through refresh are left out of that output.
        /// </summary>
        public string category_order { get; set; }

        public string password { get; set; }

        public string pick_code { get; set; }

        public string is_share { get; set; }

        public string ptime { get; set; }

        public string utime { get; set; }

        /// <summary>
        /// These are ints here, while CategoryInfo holds has_pass as a string; ChangeToFloder
        /// copies only can_delete.
        /// </summary>
        public int has_pass { get; set; }
        public int can_delete { get; set; }

        /// <summary>
        ///  这个是在文件夹属性里面，决定是不是需要刷新，刷新的话就会重新取Id和Name
        /// </summary>
        public bool refresh { get; set; }

        private bool flodershare;
        /// <summary>
        /// Marked DataMember with no Name, so it serializes as FloderShare; the setter notifies on
        /// every assignment.
        /// </summary>
        [DataMember]
        public bool FloderShare
        {
            get{ return flodershare;}
            set
            {
                flodershare=value;
                NotifyPropertyChanged("FloderShare");
            }
        }

        /// <summary>
        /// Sets ParentFloder on every descendant, recursing through the subfolders' Files, as
        /// SyncFileInfo.InitChildParent does for the sync tree. Call it after a restore.
        /// </summary>
        public void InitChildParent()
        {
            // A folder whose child list is null ends the recursion here.
            if (_filers == null)
                return;
            foreach (var file in _filers)
            {
                file.ParentFloder = this;
                // Only FloderInfo children recurse; other entries just get their ParentFloder set.
                if (file is FloderInfo)
                    (file as FloderInfo).InitChildParent();
            }
        }
    }

    /// <summary>
    /// Flat record holding both folder fields (category_*) and file fields (file_*). ChangeToFloder
    /// and ChangeToFile each copy the subset they need into a new object, which then lives apart
    /// from this record.
    /// </summary>
    public class CategoryInfo
    {
        public string area_id { get; set; }
        public string category_id { get; set; }
        public string category_name { get; set; }

        public string category_desc { get; set; }
        public string category_cover { get; set; }
        public string category_file_count { get; set; }
        public string category_order { get; set; }

        /// <summary>
        /// 是否可删除，1可删除，0不可删除
        /// </summary>
        public int can_delete { get; set; }

        public string file_name { get; set; }
        public string file_id { get; set; }
        public string file_size { get; set; }
        public string file_status { get; set; }
        public string file_tag { get; set; }
        public string file_description { get; set; }
        public string file_type { get; set; }
        public string file_name_sort { get; set; }

        public string has_pass { get; set; }
        public string has_desc { get; set; }
        public string is_share { get; set; }

        public string ico { get; set; }
        public string parent_id { get; set; }
        public string pick_code { get; set; }
        public string password { get; set; }
        public string pick_time { get; set; }
        public string ptime { get; set; }
        public string pick_code_old { get; set; }
        public string pick_expire { get; set; }
        public string real_user_ptime { get; set; }
        public string sha1 { get; set; }
        public int type { get; set; }
        public string user_id { get; set; }
        public string user_ptime { get; set; }
        public string utime { get; set; }

        public string user_ip { get; set; }
        public string user_utime { get; set; }

        public string img_url { get; set; }

        /// <summary>
        /// 缩略图
        /// </summary>
        public string thumb_url { get; set; }

        /// <summary>
        /// 原图
        /// </summary>
        public string source_url { get; set; }

        /// <summary>
        /// 文件夹
        /// </summary>
        /// <returns></returns>
        public FloderInfo ChangeToFloder()
        {
            // Maps category_id to Id, category_name to Name, area_id to TypeId and parent_id to
            // ParentId. img_url, source_url and thumb_url become IconUrl, SourceIconUrl and
            // ThumbUrl. Setting Name in the initializer already calls NotifyPropertyChanged on the
            // new object.
            return new FloderInfo()
            {
                Id = category_id,
                Name = category_name,
                TypeId = area_id,
                ParentId = parent_id,

                category_cover = category_cover,
                category_file_count = category_file_count,
                category_desc = category_desc,
                category_order = category_order,

                password = password,
                pick_code = pick_code,
                is_share = is_share,

                ptime = ptime,
                utime = utime,
                can_delete = can_delete,

                IconUrl = img_url,
                SourceIconUrl = source_url,
                ThumbUrl = thumb_url
            };
        }

        /// <summary>
        /// 文件个体
        /// </summary>
        /// <returns></returns>
        public SdFileInfo ChangeToFile()
        {
            // Copies file_id to Id and file_name to Name. file_size is converted twice: by
            // ConvertHelper.GetSize into Size_S and by ConvertHelper.Long_GetSize into Size_L.
            // real_user_ptime, not ptime, feeds LastUpdataTime through ConvertHelper.GetTime.
            return new SdFileInfo()
            {
                area_id = area_id,
                category_id = category_id,
                Id = file_id,
                Name = file_name,
                Size_S = ConvertHelper.GetSize(file_size),
                Size_L = ConvertHelper.Long_GetSize(file_size),
                file_description = file_description,
                file_type = file_type,
                LastUpdataTime = ConvertHelper.GetTime(real_user_ptime),
                ico = ico,
                is_share = is_share,
                pick_code = pick_code,
                ptime = ptime,
                pick_time = pick_time,
                sha1 = sha1,
                user_ip = user_ip,
                user_ptime = user_ptime,
                user_utime = user_utime,
                IconUrl = img_url,
                SourceIconUrl = source_url,
                ThumbUrl = thumb_url
            };
        }
    }

    public class FloderList
    {
        public FloderList()
        {
            // ChildFloders starts as an empty collection, so a new list can be bound or added to
            // without a null check; the public setter can still replace it.
            this.ChildFloders = new ObservableCollection<FloderInfo>();
        }

        public ObservableCollection<FloderInfo> ChildFloders { set; get; }
    }

    /// <summary>
    /// 文件列表
    /// </summary>
    public class FileList
    {
        public FileList()
        {
            // As in FloderList, FilesList is created empty in the constructor.
            this.FilesList = new ObservableCollection<SdFileInfo>();
        }

        /// <summary>
        /// 文件列表
        /// </summary>
        public ObservableCollection<SdFileInfo> FilesList { set; get; }
    }
}
