using ProjectCore.Event;

namespace SkyDriveCore.Event
{
    /// <summary>
    /// Event names used as dispatcher keys. SkyDriveEvent extends CoreEventKeys, so SyncViewModel
    /// reaches core keys under either class name. Handlers match on the string value, not the field
    /// name, and several values differ from their names. RootFolderUpdata is
    /// "SkyDrive.FolderListComplete", GetSyncRootData is "SkyDrive.SyncRootData" and NewNote is
    /// "SkyDrive.CreateNoteList". AffixFileList is "SkyDrive.FileList", while GetAffixFileList is
    /// "SkyDrive.AffixFileList". Search by value before renaming or adding a key. Keep every value
    /// distinct, since two fields with the same string reach the same handlers and cannot be told
    /// apart.
    /// </summary>
    public class SkyDriveEvent : CoreEventKeys
    {

        /// <summary>
        /// 文件列表更新
        /// </summary>
        public static string RootFolderUpdata = "SkyDrive.FolderListComplete";

        /// <summary>
        /// 程序初始化完成
        /// </summary>
        public static string ApplictionInitComplete = "SkyDrive.ApplictionInitComplete";

        /// <summary>
        /// 刷新同步新数据
        /// </summary>
        public static string RefreshSyncNewData = "SkyDrive.RefreshSyncNewData";

        /// <summary>
        /// 退出程序
        /// </summary>
        public static string ExitAppliction = "SkyDrive.ExitAppliction";

        /// <summary>
        /// 登录初始化
        /// </summary>
        public static string LoginInit = "SkyDrive.LoginInit";

        /// <summary>
        /// 获取设置中的同步盘数据
        /// </summary>
        public static string GetSyncRootData = "SkyDrive.SyncRootData";

        /// <summary>
        /// 用户退出
        /// </summary>
        public static string ClearUser = "SkyDrive.ClearUser";

        /// <summary>
        /// 同步盘文件列表刷新
        /// </summary>
        public static string RefreshSyncBoxData = "SkyDrive.RefreshSyncBoxData";

        /// <summary>
        /// 手机分享刷新请求
        /// </summary>
        public static string RefreshMobilShareData = "SkyDrive.RefreshMobilShareData";

        /// <summary>
        /// 网盘文件列表刷新
        /// </summary>
        public static string RefreshSkyDriveData = "SkyDrive.RefreshSkyDriveData";

        /// <summary>
        /// 发送消息
        /// </summary>
        public static string SendMessage = "SkyDrive.SendMessage";

        /// <summary>
        /// 发送邮箱分享通知
        /// </summary>
        public static string SendEmailShare = "SkyDrive.SendEmailShare";

        /// <summary>
        /// 好友列表
        /// </summary>
        public static string FriendList = "SkyDrive.FriendList";

        /// <summary>
        /// 通讯录列表
        /// </summary>
        public static string ContactList = "SkyDrive.ContactList";



        /// <summary>
        /// 附件文件列表
        /// </summary>
        public static string AffixFileList = "SkyDrive.FileList";


        /// <summary>
        /// 添加的图片信息
        /// </summary>
        public static string AddPicture = "SkyDrive.AddPicture";

        /// <summary>
        /// 消息列表
        /// </summary>
        public static string Msg = "SkyDrive.Msg";

        /// <summary>
        /// 定时通讯
        /// </summary>
        public static string SignTime = "SkyDrive.SignTime";


        /// <summary>
        /// 论坛主题循环
        /// </summary>
        public static string StartTopicLoop = "SkyDrive.StartTopicLoop";


        /// <summary>
        /// 停止前的主题循环
        /// </summary>
        public static string StopTopicLoop = "SkyDrive.StopTopicLoop";


        /// <summary>
        /// 获取记事本列表
        /// </summary>
        public static string GetNoteList = "SkyDrive.GetNoteList";

        /// <summary>
        /// 新的记事本
        /// </summary>
        public static string NewNote = "SkyDrive.CreateNoteList";

        /// <summary>
        /// 得到附件文件列表
        /// </summary>
        public static string GetAffixFileList = "SkyDrive.AffixFileList";

        /// <summary>
        /// 清除用户信息
        /// </summary>
        public static string ClearUserNameOrPwd = "SkyDrive.ClearUserNameOrPwd";

        /// <summary>
        /// UI刷新
        /// </summary>
        public static string RefreshUi = "SkyDrive.RefreshUi";

        /// <summary>
        /// 新建主题
        /// </summary>
        public static string NewSubjectInfo = "SkyDrive.NewSubjectInfo";

        /// <summary>
        /// 回复主题
        /// </summary>
        public static string ReplySubjectInfo = "SkyDrive.ReplySubjectInfo";

        /// <summary>
        /// 得到圈子根下的子列表
        /// </summary>
        public static string GetCircleRootList = "SkyDrive.GetCircleRootList";

        /// <summary>
        /// 更新圈子根下的子列表
        /// </summary>
        public static string RefreshCircleRootList = "SkyDrive.RefreshCircleRootList";

        /// <summary>
        /// 显示主题内容
        /// </summary>
        public static string ShowSubjectContent = "SkyDrive.ShowSubjectContent";

        /// <summary>
        /// 更新用户密码信息
        /// </summary>
        public static string UpdataUserPasswordInfo = "SkyDrive.UpdataUserPasswordInfo";

        /// <summary>
        /// 评论回应
        /// </summary>
        public static string CommentReplySubject = "SkyDrive.CommentReplySubject";
        /// <summary>
        /// 论坛消息提示
        /// </summary>
        public static string NotifyReplySubjectInfo = "SkyDrive.NotifyReplySubjectInfo";

        /// <summary>
        /// 论坛消息回应列表
        /// </summary>
        public static string NotifyReplySubjectList = "SkyDrive.NotifyReplySubjectList";

        /// <summary>
        /// 记事本查询
        /// </summary>
        public static string NoteSearchInfo = "SkyDrive.NoteSearchInfo";

        /// <summary>
        /// 论坛查询
        /// </summary>
        public static string SubjectSearchInfo = "SkyDrive.SubjectSearchInfo";

        /// <summary>
        /// 刷新记事本
        /// </summary>
        public static string RefreshNoteList = "SkyDrive.RefreshNoteList";
    }


    /// <summary>
    /// 页面转跳事件名
    /// </summary>
    public class NavigaitonEventKeys
    {
        /// <summary>
        /// Page paths passed as the NavigateKey value, as SyncViewModel.GoBack does with MainPage.
        /// Each is a path from the app root, starting with "/", to a XAML page, and it must name
        /// the page file exactly. RespondTopicView's value spells the file "respondTopicView" with
        /// a lowercase r. ViewImage and ViewForumImageView are separate pages. The constructor does
        /// nothing because every member is static.
        /// </summary>
        public NavigaitonEventKeys()
        {

        }

        /// <summary>
        /// 转跳到主界面
        /// </summary>
        public static string MainPage = "/Views/MySkyDrive.xaml";

        /// <summary>
        ///转跳到登录界面
        /// </summary>
        public static string Login = "/Views/User/UserView.xaml";
        /// <summary>
        /// 转跳我的文件界面
        /// </summary>
        public static string MyFileView = "/Views/MyFilesView.xaml";

        /// <summary>
        /// 转跳我的资料界面
        /// </summary>
        public static string MyInformationView = "/Views/MyInformation.xaml";

        /// <summary>
        /// 转跳传送列表界面
        /// </summary>
        public static string TransferView = "/Views/DownloadView.xaml";

        /// <summary>
        /// 查看图片界面
        /// </summary>
        public static string ViewImage = "/Views/ViewImage.xaml";

        /// <summary>
        /// 文件分享页面
        /// </summary>
        public static string ShareFile = "/Views/ShareFileView.xaml";


        /// <summary>
        /// 写消息页面
        /// </summary>
        public static string WriteMsgView = "/Views/Msg/WriteMessageView.xaml";



        /// <summary>
        /// 接收到的附件管理界面
        /// </summary>
        public static string ReceiveAccessoryView = "/Views/Msg/ReceiveAccessoryView.xaml";

        /// <summary>
        /// 添加附件页面
        /// </summary>
        public static string AddAccessoryView = "/Views/Msg/AddAccessoryView.xaml";

        /// <summary>
        /// 系统消息界面
        /// </summary>
        public static string SystemMessageView = "/Views/Msg/SystemMessageView.xaml";

        /// <summary>
        /// 消息详细界面
        /// </summary>
        public static string MessageDetailView = "/Views/Msg/MessageDetail.xaml";


        /// <summary>
        /// 人员列表界面
        /// </summary>
        public static string PeopleView = "/Views/User/PeopleView.xaml";


        /// <summary>
        ///同步盘界面
        /// </summary>
        public static string SyncBoxView = "/Views/SyncBoxView.xaml";


        /// <summary>
        /// 邮箱分享界面
        /// </summary>
        public static string EmailShareView = "/Views/EmailShareView.xaml";


        /// <summary>
        /// 文件属性界面
        /// </summary>
        public static string FilePropertyView = "/Views/FilePropertyView.xaml";


        /// <summary>
        /// 转跳到通讯录界面
        /// </summary>
        public static string ContactView = "/Views/User/ContactView.xaml";

        /// <summary>
        /// 转跳到记事本界面
        /// </summary>
        public static string WriteNoteView = "/Views/WriteNoteView.xaml";

        /// <summary>
        /// 记事本查询界面
        /// </summary>
        public static string NoteSearchView = "/Views/NoteSearchView.xaml";

        /// <summary>
        /// 转跳到密码修改界面
        /// </summary>
        public static string EditPasswordView = "/Views/EditPasswordView.xaml";


        /// <summary>
        /// 转跳邮箱注册界面
        /// </summary>
        public static string MailRegisterView = "/Views/User/MailRegisterView.xaml";


        /// <summary>
        /// 转跳到手机注册界面
        /// </summary>
        public static string MobileRegisterView = "/Views/User/MobileRegisterView.xaml";


        /// <summary>
        /// 论坛列表界面
        /// </summary>
        public static string TopicListView = "/Views/Forum/TopicListView.xaml";

        /// <summary>
        /// 论坛详细界面
        /// </summary>
        public static string TopicDetail = "/Views/Forum/TopicDetail.xaml";

        /// <summary>
        /// 论坛查询界面
        /// </summary>
        public static string SearchTopicView = "/Views/Forum/SearchTopicView.xaml";

        /// <summary>
        /// 主题回应界面
        /// </summary>
        public static string RespondTopicView = "/Views/Forum/respondTopicView.xaml";

        /// <summary>
        /// 评论论坛界面
        /// </summary>
        public static string CommentTopicView = "/Views/Forum/CommentTopicView.xaml";


        /// <summary>
        /// 新建主题界面
        /// </summary>
        public static string NewTopicView = "/Views/Forum/NewTopicView.xaml";



        /// <summary>
        /// 查看图片界面
        /// </summary>
        public static string ViewForumImageView = "/Views/Forum/ViewForumImage.xaml";
        /// <summary>
        /// 论坛附件列表界面
        /// </summary>
        public static string ReceiveSubjectAccessoryFileView = "/Views/Forum/ReceiveSubjectAccessoryFileView.xaml";
    }
}
