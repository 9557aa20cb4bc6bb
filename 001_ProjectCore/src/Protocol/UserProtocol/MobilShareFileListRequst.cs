/*
 * Request and reply for listing files shared from a device. The request presets ac to "LIST" and
 * names the user and the source. UserService registers the pair with ResponseMobilShareFileList,
 * which turns an empty-string data value into an empty array before the reply is parsed.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using ProjectCore.Model;
using System.Collections.ObjectModel;

namespace ProjectCore.Protocol.UserProtocol
{
    /// <summary>
    /// 获取文件资源请求与回复
    /// </summary>
    public class MobilShareFileListRequst
    {
        public MobilShareFileListRequst()
        {
            // UserService sends this request to the same UserMobilShare URL as the share and
            // resave requests, so ac is the field here that marks the action.
            ac = "LIST";
        }

        /// <summary>
        /// 用户ID
        /// </summary>
        public string user_id
        {
            get;
            set;
        }

        /// <summary>
        /// 资源来自（BOX,MOBILE,SD,OTHER）
        /// </summary>
        public string source
        {
            get;
            set;
        }

        /// <summary>
        /// 操作命令
        /// </summary>
        public string ac
        {
            get;
            set;
        }

    }

    public class MobilShareFileListResponse : ResponseBase
    {
        /// <summary>
        /// Because of the patch in UserService, a reply of "data":"" arrives here as an empty
        /// collection instead of failing to parse.
        /// </summary>
        public ObservableCollection<MobileShareInfo> data
        {
            get;
            set;
        }

        public MobilShareFileListResponse()
        {

        }
    }
}
