/*
 * Extends the generic file base with a serialized URL and a download-complete flag. Setting
 * IsDownload stores the value in _isdownload and then raises a change notification, so bound views
 * refresh.
 */
using System.Runtime.Serialization;

namespace ProjectCore.Model
{
    /// <summary>
    /// 网络文件存储数据类
    /// </summary>
    [DataContract]
    [KnownType(typeof(SdFileInfo))]
    public class NetFileInfo<T> : FileInfoBase<T>
    {
        /// <summary>
        /// 下载完成标记
        /// </summary>
        protected bool _isdownload;
        /// <summary>
        /// 文件url地址
        /// </summary>
        [DataMember]
        public virtual string Url { get; set; }
        /// <summary>
        /// 下载完成标记
        /// </summary>
        [DataMember]
        public bool IsDownload
        {
            get
            {
                return _isdownload;
            }
            set
            {
                _isdownload = value;
                // Raised on every set, even when the value is unchanged.
                NotifyPropertyChanged("IsDownload");
            }
        }
    }
}
