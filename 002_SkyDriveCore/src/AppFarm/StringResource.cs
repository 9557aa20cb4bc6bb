/*
 * Holds the app's Chinese prompt texts and two regular-expression patterns as static readonly
 * strings, so every screen reads the same wording from one place. All fields are static, so no
 * instance is needed to read them. The mail pattern has no ^ or $ anchors, so it matches wherever
 * an address-like run appears inside the input. The mobile pattern is anchored and accepts exactly
 * 11 digits with one optional leading 0: a 12-digit string starting with 0 passes, and 10 digits
 * fail.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using System.Windows.Resources;

namespace SkyDriveCore.AppFarm
{
    public class StringResource
    {
        public StringResource()
        {
        }

        #region 提示语


        /// <summary>
        /// Prompts for empty or malformed account, mobile number, mail address and password input.
        /// </summary>
        public static readonly string UserName_IsEmpty = "请输入帐号";
        public static readonly string Mobile_IsEmpty = "请输入手机号码";
        public static readonly string Mobile_Invalid = "您输入的手机号码格式不正确";
        public static readonly string Mail_IsEmpty = "请输入邮箱地址";
        public static readonly string Mail_Invalid = "您输入的邮箱地址格式不正确";
        /// <summary>
        /// Both password texts state a 6-20 character range, so if the enforced length changes,
        /// update both so the hints agree.
        /// </summary>
        public static readonly string Password_IsEmpty = "请输入6-20个字符的密码";
        public static readonly string Password_LenghtInvalid = "密码长度应该为6-20位";
        public static readonly string ValiCodeSend = "验证码已发送!";
        public static readonly string ValiCodeSending = "验证码发送中...";
        public static readonly string Loging = "登录中";
        public static readonly string Registering = "注册中";
        public static readonly string RegisterSucces = "注册成功,正在登陆...";
        public static readonly string DelSucces = "删除成功";
        public static readonly string DelFail = "删除失败";
        public static readonly string RevertSucces = "还原成功";
        public static readonly string MoveSucces = "移动成功";
        public static readonly string MoveFail = "移动失败";
        public static readonly string CopySucces = "复制成功";
        public static readonly string Downloading = "正在下载";
        public static readonly string DownloadComplete = "下载完成：";
        /// <summary>
        /// IsDeleteFile and IsDeleteFold are the OK/Cancel prompts that SyncViewModel.Delete
        /// chooses between by item type before it sends a delete request.
        /// </summary>
        public static readonly string IsDeleteFile = "是否删除此文件";
        public static readonly string IsDeleteFold = "是否删除此文件夹";
        public static readonly string IsDeleteNote = "是否删除此记录";
        public static readonly string GetDataing = "数据获取中";

        /// <summary>
        /// SyncViewModel shows GetDataing while a folder page loads and Refreshing during a reload;
        /// these texts appear in the loading popup.
        /// </summary>
        public static readonly string Disposing = "处理中";
        public static readonly string GetMoreDataing = "获取更多数据中";
        public static readonly string Sending = "正在发送";
        public static readonly string IsExit = "是否退出?";
        public static readonly string SyncBoxNotActivate = "同步盘未启用";
        public static readonly string Refreshing = "正在刷新";
        public static readonly string RefreshOk = "刷新成功";
        public static readonly string PleaseInputMsg = "请输入消息或选择分享的文件";
        public static readonly string PleaseChoice = "请输入消息或选择好友";
        public static readonly string PleaseInputRespond = "请输入回应";
        public static readonly string UpdataPwdSucces = "修改密码成功";
        public static readonly string SysMsg = "系统消息";
        public static readonly string FileResaved = "文件已被转存到手机文件夹";
        public static readonly string NotResaved = "自己的附件无法转存";
        public static readonly string MsgSend = "消息已发送";
        public static readonly string MessageNotNull = "请输入内容";

        public static readonly string ShareFile = "HI, 给您分享个文件";
        public static readonly string SendPic = "发送图片";
        public static readonly string Resaving = "转存中";
        public static readonly string SendSucces = "发送成功";
        /// <summary>
        /// 未找到匹配数据
        /// </summary>
        public static readonly string NoSearch = "找不到匹配项，请尝试其他拼写或者搜索项";

        /// <summary>
        /// 新建主题成功
        /// </summary>
        public static readonly string SubjectCreateSucces = "创建成功";

        /// <summary>
        /// 新建主题中
        /// </summary>
        public static readonly string SubjectCreating = "创建中...";
        /// <summary>
        /// 太长无法发送
        /// </summary>
        public static readonly string ToLong = "内容过长无法发送";

        #endregion  

        /// <summary>
        /// 邮箱正则表达式
        /// </summary>
        public static readonly string MailRegex = @"([a-zA-Z0-9_-])+@([a-zA-Z0-9_-])+(\.[a-zA-Z0-9_-])+";

        /// <summary>
        /// 手机正则表达式
        /// </summary>
        public static readonly string MobilRegex =@"^0?\d{11}$";
    }
}
