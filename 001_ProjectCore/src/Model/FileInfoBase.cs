/*
 * Serializable models for a file tree that notify bindings of changes. ItemInfo holds the Id and
 * Name and raises PropertyChanged by handing the call to AppUtil.ExecuteOnUI; FileInfoBase<T> adds
 * size, path, times, type, URLs, download and share flags and a parent of type T. FloderBase<R>
 * marks itself as a folder with Type "d", keeps its children in Files, and GetFile searches them
 * by Id. In this file only IsDownload, IconUrl, FileShare and Files notify when set. The KnownType
 * lists let the data contract serializer accept the listed derived types where a base type is
 * declared.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Runtime.Serialization;
using ProjectBase.Util;

namespace ProjectCore.Model
{
    [DataContract]
    [KnownType(typeof(FileInfoBase<Type>))]
    [KnownType(typeof(SdFileInfo))]
    [KnownType(typeof(FloderInfo))]
    [KnownType(typeof(FloderBase<Type>))]
    [KnownType(typeof(NetFileInfo<Type>))]
    public class ItemInfo : INotifyPropertyChanged
    {
        [DataMember]
        public virtual string Id { get; set; }

        /// <summary>
        /// 文件名或者目录名
        /// </summary>
        [DataMember]
        public virtual string Name { get; set; }

        public event PropertyChangedEventHandler PropertyChanged;


        /// <summary>
        /// The handler is copied into a local first, so an unsubscribe on another thread between
        /// the null check and the call cannot leave a null delegate to invoke.
        /// </summary>
        protected virtual void NotifyPropertyChanged(string propertyName)
        {
            var handler = PropertyChanged;
            if (handler != null)
            {
                AppUtil.ExecuteOnUI(() => handler(this, new PropertyChangedEventArgs(propertyName)));
            }

        }
    }
    /// <summary>
    /// 文件基类
    /// </summary>
    [DataContract]
    [KnownType(typeof(FloderInfo))]
    [KnownType(typeof(FloderBase<Type>))]
    [KnownType(typeof(SdFileInfo))]
    [KnownType(typeof(NetFileInfo<Type>))]
    public class FileInfoBase<T> : ItemInfo
    {
        #region 属性
        [DataMember]
        public virtual string Size_S { get; set; }

        [DataMember]
        public virtual Int64 Size_L { get; set; }

        /// <summary>
        /// 文件路径
        /// </summary>
        [DataMember]
        public virtual string Path { get; set; }

        /// <summary>
        /// 文件创建日期
        /// </summary>
        [DataMember]
        public virtual string CreateTime { get; set; }

        /// <summary>
        /// 最后修改日期
        /// </summary>
        [DataMember]
        public virtual string LastUpdataTime { get; set; }

        /// <summary>
        /// 区分文件夹和文件d表示文件夹
        /// </summary>
        [DataMember]
        public virtual string Type { get; set; }

        /// <summary>
        /// 用来表示外链或者文件的下载地址
        /// </summary>
        [DataMember]
        public virtual string Url { get; set; }

        /// <summary>
        /// 0表示没有下载
        /// </summary>
        [DataMember]
        public bool IsDownload
        {
            get { return bDownload; }
            set
            {
                bDownload = value;
                NotifyPropertyChanged("IsDownload");
            }
        }

        /// <summary>
        /// 存储文件日志地址
        /// </summary>
        [DataMember]
        public virtual string IconUrl
        {
            get { return _icon; }
            set
            {
                _icon = value;
                NotifyPropertyChanged("IconUrl");
            }
        }
        [DataMember]
        public virtual string SourceIconUrl { get; set; }
        /// <summary>
        /// 是否有缩略图
        /// </summary>
        [DataMember]
        public virtual string ThumbUrl { get; set; }

        /// <summary>
        /// 文件共享是否开启
        /// </summary>
        [DataMember]
        public bool FileShare
        {
            get { return file_share; }
            set
            {
                file_share = value;
                NotifyPropertyChanged("FileShare");
            }
        }
        /// <summary>
        /// Not a data member, so it is not serialized and stays at its default after
        /// deserialization until code sets it.
        /// </summary>
        public virtual T ParentFloder { get; set; }

        #endregion

        /// <summary>
        /// 判断文件是否已经下载
        /// </summary>
        protected bool bDownload = false;
        /// <summary>
        /// 文件存储图标位置
        /// </summary>
        protected string _icon = null;

        /// <summary>
        /// 文件共享
        /// </summary>
        private bool file_share;
    }
    /// <summary>
    /// 文件夹基类
    /// </summary>
    [DataContract]
    [KnownType(typeof(FloderInfo))]
    public class FloderBase<R> : FileInfoBase<R>
    {
        #region 字段
        public FloderBase()
        {
            // Marks every folder built through this constructor; the data contract serializer
            // skips constructors, so a deserialized folder takes Type from the serialized data
            // instead.
            Type = "d";

        }
        /// <summary>
        /// 所有包含的文件
        /// </summary>
        protected ObservableCollection<FileInfoBase<R>> _filers;

        #endregion

        #region 属性

        /// <summary>
        /// 所有包含的文件
        /// </summary>
        [DataMember]
        public ObservableCollection<FileInfoBase<R>> Files
        {
            get { return _filers; }
            set
            {
                // Only replacing the whole collection raises Files here; adding or removing items
                // is reported by the ObservableCollection's own events.
                _filers = value;
                NotifyPropertyChanged("Files");
            }
        }


        #endregion

        #region 方法
        /// <summary>
        /// Depth-first search by Id: child folders are searched recursively in order and the first
        /// hit is returned, while a non-folder child triggers a scan of the direct children.
        /// Returns null when _filers is null or empty or nothing matches. Example: Files = [folder
        /// A holding x, file y]; GetFile with y's Id finds nothing inside A, continues, then the
        /// scan at file y returns y.
        /// </summary>
        public FileInfoBase<R> GetFile(string id)
        {

            if (_filers == null)
                return null;

            FileInfoBase<R> res = null;

            foreach (var item in _filers)
            {
                if (item is FloderBase<R>)
                {
                    var floder = item as FloderBase<R>;
                    if (floder == null)
                        return null;
                    res = floder.GetFile(id);
                    if (res == null)
                        continue;

                    return res;
                }
                else
                {
                    // Scans all direct children, folders included, not only item, so a child
                    // folder's own Id is matched only here, once a non-folder child is reached.
                    res = _filers.FirstOrDefault(x => x.Id == id);
                    if (res != null)
                        return res;

                }

            }

            // Every path that finds a match returns early, so res is null here.
            return res;
        }

        #endregion
    }



}
