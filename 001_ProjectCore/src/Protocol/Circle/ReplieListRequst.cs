using System.Collections.ObjectModel;
using ProjectCore.Model;

namespace ProjectCore.Protocol.Circle
{
    /// <summary>
    /// 帖子回帖请求
    /// </summary>
    public class ReplieListRequst : MethodRequstBase
    {
        /// <summary>
        /// Fixes the method to "loadReplies".
        /// </summary>
        public ReplieListRequst()
        {
            method = "loadReplies";
            // A fresh request has start at 0 and page_size at 15, so it asks for the first 15
            // replies until start is moved on.
            page_size = 15;
        }
        /// <summary>
        /// 帖子ID
        /// </summary>
        public string tid { set; get; }
        /// <summary>
        /// 圈子ID
        /// </summary>
        public string gid { set; get; }
        /// <summary>
        /// 起始位置
        /// </summary>
        public int start { set; get; }
        /// <summary>
        /// 每次请求条数
        /// </summary>
        public int page_size { set; get; }
    }

    /// <summary>
    /// 帖子回帖响应
    /// </summary>

    public class ReplieListResponse : MessageResponseBase
    {
        /// <summary>
        /// 总页数
        /// </summary>
        public int count { get; set; }
        public int total { get; set; }

        /// <summary>
        /// 列表
        /// </summary>
        public ObservableCollection<SubjectReplieInfo> replies { get; set; }
    }
}
