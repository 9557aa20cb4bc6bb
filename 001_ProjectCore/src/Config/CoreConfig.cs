/*
 * Static settings shared across the app: base service addresses, path or query fragments for each
 * server protocol, and key strings under which values travel between components, such as the image
 * stream that ImageDownloadService passes in CommonEventArgs. Almost every field is a mutable
 * public static, not const or readonly, so any code can reassign it at run time and every later
 * reader sees the new value. Only NETWORKERROR and NetErr are readonly. The fragments hold no
 * host, so callers must join each one to a base address before use.
 */
using ProjectBase.Config;

namespace ProjectCore.Config
{
    /// <summary>
    /// Inherits BaseConfig, so any static members declared there can also be reached through the
    /// CoreConfig type name.
    /// </summary>
    public class CoreConfig : BaseConfig
    {
        /// <summary>
        /// Has no initializer, so it stays null until some code assigns it; nothing should build a
        /// request from it before that.
        /// </summary>
        public static string NoteUrl;

        #region 常量
        public static string PrivateKey = "PRIVATE_KEY_PLACEHOLDER";
        public static string UploadUrl = "http://upload.clouddrive.example/upload";
        public static string CommonUrl = "http://api.clouddrive.example/wp";
        public static string FriendListUrl = "http://my.clouddrive.example/proapi/";
        public static string BoxCommonUrl = "http://box.clouddrive.example";
        public static string FeedBackUrl = "http://feedback.clouddrive.example/?ct--feedback--ac--do_ask";
        public static string MsgUrl = "http://msg.clouddrive.example/proapi";
        public static string CircleUrl = " http://circle.clouddrive.example/proapi/";
        public static string CircleResaveUrl = "http://clouddrive.example/api/msg/api.php?ac=qsave";
        /// <summary>
        /// Holds a path plus its own query string rather than a bare path, so the method parameter
        /// travels inside this value.
        /// </summary>
        public static string Msg = "/?method=send";
        public static string AttachmentListUrl = "";
        public static string AttachmentSaveUrl = "";
        public static string WebRegister = "http://passport.clouddrive.example/?ct=register&tpl=m&sys=wp7";
        public static string RegisterText = "http://dev.passport.demo.clouddrive.example/?ct=register&tpl=m&sys=wp7";
        #endregion
        #region 便签协议
        /// <summary>
        /// Note operations are query fragments that begin with ?ac=, unlike the slash-led paths of
        /// the file and folder groups, so they carry their own question mark and need no separator
        /// when joined.
        /// </summary>
        public static string CreateNote = "?ac=note_edit";
        #endregion
        #region 邮箱
        public static string MailShare = "?ac=EMAIL";
        #endregion

        #region 便签协议
        public static string DeleteNote = "?ac=note_delete";
        #endregion
        #region 便签协议
        public static string NoteDetail = "?ac=note_detail";
        #endregion
        #region 便签协议
        public static string NoteSearch = "?ac=note_search";
        #endregion
        #region 便签协议
        public static string NoteList = "?ac=note_list";
        #endregion

        #region 文件协议
        /// <summary>
        /// Every file entry starts with /files. FileList is the bare prefix and each of the others
        /// adds one segment, e.g. FileUpload is FileList plus /upload.
        /// </summary>
        public static string FileList = "/files";
        #endregion
        #region 文件协议
        public  static string FileUpload = "/files/upload";
        #endregion

        #region 文件协议
        public  static string FileDownload = "/files/download";
        #endregion
        #region 文件协议
        public  static string FileUpdata = "/files/update";
        #endregion
        #region 文件协议
        public static string FileMove = "/files/move";
        #endregion
        #region 文件协议
        public static string FileDestroy = "/files/destroy";
        #endregion
        #region 文件协议
        public static string FileShare = "/files/share";
        #endregion
        #region 文件协议
        public static string FileRenew = "/files/renew";
        #endregion
        #region 文件协议
        public static string FileSearch = "/files/search";
        #endregion

        #region 文件夹协议
        /// <summary>
        /// Folder entries start with /folder; FolderShare below uses the same prefix even though it
        /// sits in a separate region.
        /// </summary>
        public static string FolderList = "/folder";
        #endregion
        #region 文件夹协议
        public static string FolderUpdate = "/folder/update";
        #endregion
        #region 文件夹协议
        public static string FolderMove = "/folder/move";
        #endregion
        #region 文件夹协议
        public static string FolderSearch = "/folder/search";
        #endregion
        #region 文件夹协议
        public static string FolderDestroy = "/folder/destroy";
        #endregion
        #region qw
        public static string FolderShare = "/folder/share";
        #endregion
        #region qw
        public static string DestroyAll = "/comb/destroy";
        #endregion

        #region 回收站协议
        public static string RecycleBin = "/rb";
        #endregion
        #region 回收站协议
        public static string RecycleBinRevert = "/rb/revert";
        #endregion
        #region 回收站协议
        public static string RecycleBinDel = "/rb/del";
        #endregion

        #region 用户中心协议
        /// <summary>
        /// User centre entries start with /user, while UserMobilShare in the next group uses
        /// /sms_share instead.
        /// </summary>
        public static string UserInfo = "/user";
        #endregion

        #region 用户中心协议
        public static string UserSpace = "/user/space";
        #endregion

        #region 用户中心协议
        public static string UserTakespc = "/user/takespc";
        #endregion
        #region 用户中心协议
        public static string UserQuestion = "/user/question";
        #endregion
        #region 用户中心协议
        public static string UpdataPassword = "/user/update_passwd";
        #endregion
        #region 用户中心协议
        public static string UpdataFace = "/user/update_face";
        #endregion
        #region 用户中心协议
        public static string UpdataNick = "/user/update_nick";
        #endregion
        #region 个人中心协议
        public static string UserMobilShare = "/sms_share";
        #endregion
        #region 群微博协议
        public static string Wibo = "/weibo";
        #endregion
        #region 微博协议
        public static string WiboUpdate = "/weibo/update";
        #endregion

        #region 登录协议
        public static string Login = "/login";
        #endregion
        #region 用户注册协议
        public static string Register = "/register";
        #endregion
        #region 获取验证码协议
        public static string Valicode = "/getvalicode";
        #endregion


        #region 个人中心协议
        /// <summary>
        /// Another ?ac= query fragment, even though it sits among the /web sync paths.
        /// </summary>
        public static string MobilShareDelete = "?ac=DELETE";
        #endregion
        #region 个人中心协议
        /// <summary>
        /// Sync entries all start with /web; list, put and list/del share the /web/list prefix.
        /// </summary>
        public static string SyncFileList = "/web/list";
        #endregion
        #region 个人中心协议
        public static string SyncFilePut = "/web/list/put";
        #endregion
        #region 个人中心协议
        public static string SyncRecycleBinList = "/web/list/del";
        #endregion

        #region 个人中心协议
        public static string SyncFileGet = "/web/get";
        #endregion
        #region 个人中心协议
        public static string SyncFileGetInfo = "/web/getinfo";
        #endregion
        #region 个人中心协议
        public static string SyncFileDel = "/web/del";
        #endregion
        #region 个人中心协议
        public static string SyncFileRename = "/web/mv";
        #endregion
        #region 个人中心协议
        public static string SyncFileNew = "/web/new";
        #endregion
        #region 个人中心协议
        public static string SyncClear = "/web/clear";
        #endregion
        #region 个人中心协议
        /// <summary>
        /// SyncRbClear and SyncRbDel hold the same path but are separate fields, so reassigning one
        /// leaves the other unchanged.
        /// </summary>
        public static string SyncRbClear = "/web/rm";
        #endregion

        #region 个人中心协议
        public static string SyncRbDel = "/web/rm";
        #endregion
        #region 个人中心协议
        public static string SyncRbRestore = "/web/restore";
        #endregion

        #region 个人中心协议
        public static string SyncSpace = "/web/space";
        #endregion

        #region 个人中心协议
        public static string SyncSpaceCount = "/web/spacecount";
        #endregion

        #region 个人中心协议
        public static string SyncUserInfo = "/web/info";
        #endregion
        #region 键值

        /// <summary>
        /// Readonly text shown to the user on network failure; unlike most fields in this group it
        /// is a message, not a key.
        /// </summary>
        public static readonly string NETWORKERROR = "网络异常，请重试！";

        /// <summary>
        /// Each download key's value equals its field name, including the DowloadName spelling.
        /// </summary>
        public static string DownloadUrl = "DownloadUrl";
        public static string DownloadSavePath = "DownloadSavePath";
        public static string DownloadBuffingFolder = "DownloadBuffingFolder";
        public static string DownloadId = "DownloadId";
        public static string DowloadName = "DowloadName";
        public static string DownloadItem = "DownloadItem";


        public static string UploadStream = "UploadStream";
        public static string UploadParameter = "UploadParameter";
        /// <summary>
        /// Its value differs from its field name, so code looking it up must use this field rather
        /// than the name string.
        /// </summary>
        public static string UploadStreamParameterName = "Filedata";
        public static string UploadFilename = "UploadFilename";
        public static string UploadId = "UploadId";
        public static string UploadItem = "UploadItem";
        public static string UploadResult = "UploadResult";

        public static string Image = "Image";
        /// <summary>
        /// ImageDownloadService puts the downloaded stream under this key in the
        /// DownloadImageComplete event args.
        /// </summary>
        public static string ImageStream = "ImageStream";

        /// <summary>
        /// Readonly, and its value differs from the field name, so compare against the field, not
        /// against the literal NetErr.
        /// </summary>
        public static readonly string NetErr = "HttpErr";

        /// <summary>
        /// UserName and Password hold the strings account and password, not their own field names.
        /// </summary>
        public static string UserName = "account";
        public static string Password = "password";


        #endregion
    }
}
