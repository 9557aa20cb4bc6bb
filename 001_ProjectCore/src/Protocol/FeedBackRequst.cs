/*
 * Holds the fields of a user feedback request. The constructor presets mobile, appliction and type
 * to fixed strings, leaving email, titile and messages for the caller to fill. Any of them can be
 * overwritten after construction.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;

namespace ProjectCore.Protocol
{
    /// <summary>
    /// 用户反馈请求
    /// </summary>
    public class FeedBackRequst
    {
        public FeedBackRequst()
        {
            this.mobile = "1";
            this.appliction = "306";
            this.type = "1";
        }
        public string email { get; set; }
        public string mobile { get; set; }
        public string appliction { get; set; }
        /// <summary>
        /// 留言标题
        /// </summary>
        public string titile { get; set; }
        /// <summary>
        /// 留言主体
        /// </summary>
        public string messages { get; set; }

        public string type { get; set; }
    }
}
