/*
 * Request and reply for listing the contents of a folder. The request names the user, source, aid
 * and cid and pages with limit and offset. The reply echoes aid, cid and offset and adds the
 * count, page size, sort settings and two collections.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using ProjectCore.Model;
using System.Collections.ObjectModel;

namespace ProjectCore.Protocol.SkyDriveProtocol.File
{
    /// <summary>
    /// A plain class with no base, unlike the reply, which inherits ResponseBase and its state and
    /// error fields.
    /// </summary>
    public class FileListRequest
    {
        /// <summary>
        /// 来自(mobile、BOS、box)
        /// </summary>
        public string source
        {
            get;
            set;
        }

        /// <summary>
        /// 获取文件用户ID
        /// </summary>
        public string user_id
        {
            get;
            set;
        }

        /// <summary>
        /// 获取数量
        /// </summary>
        public int limit
        {
            get;
            set;
        }

        /// <summary>
        /// 偏移
        /// </summary>
        public int offset
        {
            get;
            set;
        }

        /// <summary>
        /// 是否显示文件夹
        /// </summary>
        public int show_dir
        {
            // Declared as an int rather than a bool, so the flag is sent as a number.
            get;
            set;
        }

        /// <summary>
        /// 应用ID
        /// </summary>
        public string aid
        {
            get;
            set;
        }

        /// <summary>
        /// 文件夹ID
        /// </summary>
        public string cid
        {
            get;
            set;
        }
    }

    /// <summary>
    /// Inherits ResponseBase, so ProtocolUtil.CheckResponse and CheckResponseAndShowErr can be used
    /// on it.
    /// </summary>
    public class FileListResponse : ResponseBase
    {
        /// <summary>
        /// 应用ID
        /// </summary>
        public string aid
        {
            get;
            set;
        }

        /// <summary>
        /// 文件夹ID
        /// </summary>
        public string cid
        {
            get;
            set;
        }

        /// <summary>
        /// 数据来源
        /// </summary>
        public string data_source
        {
            get;
            set;
        }

        /// <summary>
        /// 总数
        /// </summary>
        public int count
        {
            get;
            set;
        }

        /// <summary>
        /// 偏移
        /// </summary>
        public int offset
        {
            get;
            set;
        }

        /// <summary>
        /// 页数
        /// </summary>
        public int page_size
        {
            get;
            set;
        }

        /// <summary>
        /// Entries are typed as CategoryInfo and held in an ObservableCollection, so a view can
        /// bind to them directly.
        /// </summary>
        public ObservableCollection<CategoryInfo> data
        {
            get;
            set;
        }

        /// <summary>
        /// Unlike data, these entries are FloderInfo items. Both collections are null until the
        /// deserializer or a caller assigns them.
        /// </summary>
        public ObservableCollection<FloderInfo> path
        {
            get;
            set;
        }

        /// <summary>
        /// 排序顺序 1 顺序 0 倒序
        /// </summary>
        public int is_asc
        {
            get;
            set;
        }

        /// <summary>
        /// 排序方式 name修改时间…
        /// </summary>
        public string order
        {
            // A free-form string, unlike is_asc, which is an int flag.
            get;
            set;
        }
    }
}
