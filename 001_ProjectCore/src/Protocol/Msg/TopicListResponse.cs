using System.Collections.ObjectModel;
using ProjectCore.Model;

namespace ProjectCore.Protocol.Msg
{
    /// <summary>
    /// 获取消息列表响应类
    /// </summary>
    public class TopicListResponse : MessageResponseBase
    {
        /// <summary>
        ///信息总数
        /// </summary>
        public int count { get; set; }
        /// <summary>
        /// 每页长度
        /// </summary>
        public int limit{ get; set; }
        /// <summary>
        /// 热度top主题列表
        /// </summary>
        public ObservableCollection<TopicInfo> data { get; set; }
    }
}
