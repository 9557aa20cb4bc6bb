using System;
using ProjectCore.Model;

namespace ProjectCore.Protocol.UserProtocol
{
    /// <summary>
    /// Login result on top of ResponseBase. is_vip holds 0 or 1. msg_url and note_url carry the
    /// same description in their comments.
    /// </summary>
    public class LoginResponse:ResponseBase
    {
        /// <summary>
        /// 用户邮箱
        /// </summary>
        public string email { get; set; }

        /// <summary>
        /// 用户编号
        /// </summary>
        public string user_id { get; set; }

        /// <summary>
        /// 用户昵称
        /// </summary>
        public string user_name { get; set; }

        /// <summary>
        /// 用户头像链接
        /// </summary>
        public string face { get; set; }

        public string resource { get; set; }

        /// <summary>
        /// 0 / 1
        /// 是否为 VIP 用户
        /// </summary>
        public Int32 is_vip { get; set; }

        public string mobile { get; set; }

        public Int64 space_take { get; set; }

        /// <summary>
        /// 邀请好友有奖地址
        /// </summary>
        public string invite_url { get; set; }

        /// <summary>
        /// 授权令牌
        /// </summary>
        public string box_token { get; set; }

        public UploadInfo upload { get; set; }

        /// <summary>
        /// The name stands as spelled. If a serializer binds by name, renaming it changes which
        /// field is read.
        /// </summary>
        public SpaceInfo sapce { get; set; }

        /// <summary>
        /// 云便签服务器地址
        /// </summary>
        public string msg_url { get; set; }

        /// <summary>
        /// 云便签服务器地址
        /// </summary>
        public string note_url { get; set; }

        /// <summary>
        /// 邮箱系统的好友服务器地址
        /// </summary>
        public string friends_url { get; set; }

        /// <summary>
        /// 附件列表服务器地址
        /// </summary>
        public string attachment_list_url { get; set; }

        /// <summary>
        /// 附件保存服务器地址
        /// </summary>
        public string attachment_save_url { get; set; }

        public string user_question { get; set; }

        public string user_question_key { get; set; }
    }
}
