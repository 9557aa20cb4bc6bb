/*
 * Declares the string keys that name events for EventDispatcher. Each public static field holds
 * text beginning with "Core.", and UploadManage passes the field, not a literal, to
 * RegisterHandler and FireEvent. Keys are grouped by area: files, folders, recycle bin, user,
 * sharing, login, messages and circles. Many request keys have a partner whose name ends in
 * Complete. Any static keys that BaseEventKeys declares can also be read through the CoreEventKeys
 * name.
 */
using ProjectBase.Event;

namespace ProjectCore.Event
{
    /// <summary>
    /// The fields are static and not readonly. An assignment anywhere changes the key that every
    /// later registration and fire reads.
    /// </summary>
    public class CoreEventKeys : BaseEventKeys
    {
        /// <summary>
        /// Every member declared here is static, so an instance adds nothing. The constructor only
        /// runs the BaseEventKeys constructor.
        /// </summary>
        public CoreEventKeys() : base() { }

        #region 文件操作
        /// <summary>
        /// The file keys use lowercase text after "Core.", but later groups keep mixed case, for
        /// example FolderSearch is "Core.FolderSearch". The text cannot be derived from the field
        /// name, so code should read the field.
        /// </summary>
        public static string FileList = "Core.filelist";
        public static string FileUpload = "Core.fileupload";
        public static string FileDownload = "Core.filedownload";
        public static string FileUpdata = "Core.fileupdata";
        public static string FileMove = "Core.filemove";
        public static string FileDestroy = "Core.filedestroy";
        public static string FileShare ="Core.fileshare";
        public static string FileRenew = "Core.filerenew";
        public static string FileSearch = "Core.filesearch";
        #endregion
        #region  目录操作

        /// <summary>
        /// The folder keys cover list, update, move, search, destroy and share. No folder key
        /// exists for upload, download or renew.
        /// </summary>
        public static string FolderList = "Core.folderlist";
        public static string FolderUpdate = "Core.folderupdate";
        public static string FolderMove = "Core.foldermove";
        public static string FolderSearch = "Core.FolderSearch";
        public static string FolderDestroy = "Core.folderdestroy";
        public static string FolderShare = "Core.foldershare";
        #endregion

        #region  回收站

        /// <summary>
        /// Each of these four keys has a Complete partner further down, for example
        /// RecycleBinRevert pairs with RecycleBinRevertComplete, "Core.recyclebinrevertcomplete".
        /// </summary>
        public static string DestroyAll = "Core.destroyall";
        public static string RecycleBin = "Core.recyclebin";
        public static string RecycleBinRevert = "Core.recyclebinrevert";
        public static string RecycleBinDel = "Core.recyclebindel";

        #endregion
        #region 用户操作
        /// <summary>
        /// UserInfo, UserSpace and UserTakespc use lowercase text, while the Updata… keys and
        /// UserQuestion keep the field's casing, for example "Core.UpdataUserFace".
        /// </summary>
        public static string UserInfo = "Core.userinfo";
        public static string UserSpace = "Core.userspace";
        public static string UserTakespc = "Core.usertakespc";
        public static string UpdataUserFace = "Core.UpdataUserFace";
        public static string UpdataUserPassword = "Core.UpdataUserPassword";
        public static string UpdataUserNick = "Core.UpdataUserNick";
        public static string UserQuestion = "Core.UserQuestion";
        #endregion 
        #region 共享操作

        /// <summary>
        /// Each sharing key has a Complete partner in the share-file group below, for example
        /// MailShare and MailShareComplete.
        /// </summary>
        public static string MobilShare = "Core.MobilShare";
        public static string MailShare = "Core.MailShare";
        public static string MobilShareFileList = "Core.MobilShareFileList";
        public static string MobilShareFileResave = "Core.MobilShareFileResave";
        public static string MobilShareFileDelete = "Core.MobilShareFileDelete";

        #endregion

        #region 微播

        /// <summary>
        /// Paired with WiboComplete and WiboUpdateComplete further down.
        /// </summary>
        public static string Wibo = "Core.wibo";
        public static string WiboUpdate = "Core.wiboupdate";

        #endregion

        #region 登录
        /// <summary>
        /// Each of the four login keys has a Complete partner, for example Register pairs with
        /// RegisterComplete, "Core.RegisterComplete".
        /// </summary>
        public static string Login = "Core.login";
        public static string Register = "Core.Register";
        public static string MailValicode = "Core.MailValicode";
        public static string MobileValicode = "Core.MobileValicode";
        #endregion

        #region 反馈
        /// <summary>
        /// Its reply key is FeedBackComplete, "Core.FeedBackComplete".
        /// </summary>
        public static string FeedBack = "Core.FeedBack";
        #endregion

        #region 日志
        /// <summary>
        /// Inside CoreEventKeys or a subclass, the simple name Log refers to this string field, not
        /// to the logging class that UploadManage calls.
        /// </summary>
        public static string Log = "Core.log";

        #endregion

        #region complete

        /// <summary>
        /// In this group each reply key adds "complete" to its request text, for example FileList
        /// "Core.filelist" becomes FileListComplete "Core.filelistcomplete". Further down, the
        /// region also holds keys that are not replies.
        /// </summary>
        public static string FileListComplete = "Core.filelistcomplete";
        public static string FileUploadComplete = "Core.fileuploadcomplete";
        public static string FileDownloadComplete = "Core.filedownloadcomplete";
        public static string FileUpdataComplete = "Core.fileupdatacomplete";
        public static string FileMoveComplete = "Core.filemovecomplete";
        public static string FileDestroyComplete = "Core.filedestroycomplete";
        public static string FileShareComplete = "Core.filesharecomplete";
        public static string FileRenewComplete = "Core.filerenewcomplete";
        public static string FileSearchComplete = "Core.filesearchcomplete";

        public static string FolderListComplete = "Core.folderlistcomplete";
        public static string FolderUpdateComplete = "Core.folderupdatecomplete";
        public static string FolderMoveComplete = "Core.foldermovecomplete";
        public static string FolderSearchComplete = "Core.FolderSearchComplete";
        public static string FolderDestroyComplete = "Core.folderdestroycomplete";

        /// <summary>
        /// Keys for success results and data refresh. Unlike the keys above, they have no matching
        /// request key.
        /// </summary>
        public static string FolderDestroySuccessful = "Core.FolderDestroySuccessful";
        public static string FileDestroySuccessful = "Core.FileDestroySuccessful";
        public static string UpdataFloderData = "Core.UpdataFloderData";
        public static string TransferFloderData = "Core.TransferFloderData";
        //notify
        public static string MessageBoxDeleteFile = "Core.NotifyDeleteFile";
        /// <summary>
        /// The field names say MessageBox, but the text says Notify, as in
        /// "Core.NotifyDeleteFloder". The field name and the string do not have to agree.
        /// </summary>
        public static string MessageBoxDeleteFloder = "Core.NotifyDeleteFloder";
        public static string NextNote = "Core.NextNote";
        public static string RestoreTopicInfo = "Core.RestoreTopicInfo";

        /// <summary>
        /// Keys for UI actions and navigation, such as SendSmsClick or ShowScroll. No Complete
        /// partner is declared for them.
        /// </summary>
        public static string SendSmsClick = "Core.SendSmsClick";
        public static string SendEmailClick = "Core.SendEmailClick";
        public static string ViewImageClick = "Core.ViewImageClick";
        public static string ShareToFriend = "Core.ShareToFriend";
        public static string GetFloderData = "Core.GetFloderData";
        public static string ScrollShowDisappear = "Core.ScrollShowDisappear";
        public static string ShowScroll = "Core.ShowScroll";
        public static string DeleteDownLoadedFile = "Core.DeleteDownLoadedFile";

        /// <summary>
        /// LoginSucced, "Core.LoginSucced", and LoginComplete, "Core.logincomplete", are distinct
        /// keys.
        /// </summary>
        public static string LoginSucced = "Core.LoginSucced";
        public static string ImageDownLoad = "Core.ImageDownLoad";

        public static string NotifyImage = "Core.NotifyImage";
        public static string NotifyMsgInfo = "Core.NotifyMsgInfo";

        public static string ResaveToOk = "Core.ResaveToOk";
        public static string Logout = "Core.Logout";
        public static string NotifyNoteInfo = "Core.NotifyNoteInfo";
        /// <summary>
        /// ImageDownloadComplete, "Core.ImageDownloadComplete", and DownloadImageComplete,
        /// "Core.DownloadImageComplete", are separate keys with swapped words, so each listener
        /// must use the same field as the code that fires it.
        /// </summary>
        public static string ImageDownloadComplete = "Core.ImageDownloadComplete";
        public static string SaveFileShare = "Core.SaveFileShare";
        public static string SaveFloderShare = "Core.SaveFloderShare";

        public static string GobackHomePage = "Core.GobackHomePage";
        public static string GobackReadData = "Core.GobackReadData";

        /// <summary>
        /// A key distinct from FileList and from SyncFileList, each of which has its own text.
        /// </summary>
        public static string RequestFileListData = "Core.RequestFileListData";

        /// <summary>
        /// Each of these reply keys adds "complete" or "Complete" to its request's text, for
        /// example UserTakespc "Core.usertakespc" becomes "Core.usertakespccomplete".
        /// </summary>
        public static string FolderShareComplete = "Core.foldersharecomplete";
        public static string DestroyAllComplete = "Core.destroyallcomplete";
        public static string RecycleBinComplete = "Core.recyclebincomplete";
        public static string RecycleBinRevertComplete = "Core.recyclebinrevertcomplete";
        public static string RecycleBinDelComplete = "Core.recyclebindelcomplete";

        public static string UserInfoComplete = "Core.userinfocomplete";
        public static string UserSpaceComplete = "Core.userspacecomplete";
        public static string UpdataUserFaceComplete = "Core.UpdataUserFaceComplete";
        public static string UpdataUserPasswordComplete = "Core.UpdataUserPasswordComplete";
        public static string UpdataUserNickComplete = "Core.UpdataUserNickComplete";
        public static string UserQuestionComplete = "Core.UserQuestionComplete";
        public static string UserTakespcComplete = "Core.usertakespccomplete";

        public static string WiboComplete = "Core.wibocomplete";
        public static string WiboUpdateComplete = "Core.wiboupdatecomplete";

        public static string LoginComplete = "Core.logincomplete";
        public static string RegisterComplete = "Core.RegisterComplete";
        public static string MailValicodeComplete = "Core.MailValicodeComplete";
        public static string MobileValicodeComplete = "Core.MobileValicodeComplete";
        public static string LogComplete = "Core.logcomplete";
        public static string FeedBackComplete = "Core.FeedBackComplete";

        //DownloadManager
        public static string NewDownload = "Core.newdownload";
        /// <summary>
        /// Keys for the download queue. UploadManage registers none of them; it uses the upload
        /// keys below.
        /// </summary>
        public static string PauseDownload = "Core.pausedownload";
        public static string StartDownload = "Core.startdownload";

        public static string ReDownload = "Core.redownload";
        public static string DeleteDownload = "Core.deletedownload";
        public static string DownloadComplete = "Core.downloadComplete";

        //UploadManager

        public static string NewUpload = "Core.newupload";
        /// <summary>
        /// UploadManage.RegisterHandler binds these five keys to Add, Remove, Start, Pause and
        /// ReDownLoad. UploadManage fires UploadComplete from Item_Finish with the result text and
        /// from Item_Stop with the finished item.
        /// </summary>
        public static string PauseUpload = "Core.pauseupload";
        public static string StartUpload = "Core.statrupload";
        public static string ReUpload = "Core.reupload";
        public static string DeleteUpload = "Core.daleteupload";
        public static string UploadComplete = "Core.uploadComplete";

        //filelist
        public static string EditList = "Core.editList";

        //synchronized filelist
        public static string SyncFileList = "Core.SyncFileList";
        /// <summary>
        /// Paired with SyncFileList, whose text is "Core.SyncFileList".
        /// </summary>
        public static string SyncFileListComplete = "Core.SyncFileListComplete";

        //synchronized userinfo
        public static string SyncUserInfo = "Core.SyncUserInfo";
        /// <summary>
        /// Paired with SyncUserInfo in the same way.
        /// </summary>
        public static string SyncUserInfoComplete = "Core.SyncUserInfoComplete";


        //share file
        public static string MobilShareComplete = "Core.MobilShareComplete";
        /// <summary>
        /// The Complete partners of the sharing keys declared near the top of the class.
        /// </summary>
        public static string MailShareComplete = "Core.MailShareComplete";
        public static string MobilShareFileListComplete = "Core.MobilShareFileListComplete";
        public static string MobilShareFileResaveComplete = "Core.MobilShareFileResaveComplete";
        public static string MobilShareFileDeleteComplete = "Core.MobilShareFileDeleteComplete";

        /// <summary>
        /// No request key with these ShareFile… stems is declared in this class. SaveFileShare is a
        /// separate key.
        /// </summary>
        public static string ShareFileComplete = "Core.ShareFileComplete";
        public static string ShareFileListComplete = "Core.ShareFileListComplete";
        public static string ShareFileResaveComplete = "Core.ShareFileResaveComplete";
        public static string ShareFileDeleteComplete = "Core.ShareFileDeleteComplete";

        //SProtocol 
        public static string GetSyncPut = "Core.GetSyncPut";
        /// <summary>
        /// Sync-protocol keys keep the field's casing. Most Complete keys add "Complete" to the
        /// request text, for example SyncDelete "Core.SyncDelete" becomes
        /// "Core.SyncDeleteComplete".
        /// </summary>
        public static string GetSyncPutComplete = "Core.GetSyncPutComplete";

        public static string GetSyncRbList = "Core.GetSyncRbList";
        public static string GetSyncRbListComplete = "Core.GetSyncRbListComplete ";
        public static string SyncRbFileDownload = "Core.SyncRbFileDownload";
        public static string SyncRbFileDownloadComplete = "Core.GetSyncRbListComplete";
        public static string GetSyncFileInfo = "Core.GetSyncFileInfo";
        public static string GetSyncFileInfoComplete = "Core.GetSyncFileInfoComplete";
        public static string SyncDelete = "Core.SyncDelete";
        public static string SyncDeleteComplete = "Core.SyncDeleteComplete";
        public static string SyncRename = "Core.SyncRename";
        public static string SyncRenameComplete = "Core.SyncRenameComplete";
        public static string SyncNew = "Core.SyncNew";
        public static string SyncNewComplete = "Core.SyncNewComplete";
        public static string SyncSpace = "Core.SyncSpace";
        public static string SyncSpaceComplete = "Core.SyncSpaceComplete";
        public static string SyncUploadClear = "Core.SyncUploadClear";
        public static string SyncUploadClearComplete = "Core.SyncUploadClearComplete";
        public static string SyncRbClear = "Core.SyncRbClear";
        public static string SyncRbClearComplete = "Core.SyncRbClearComplete";
        public static string SyncRbDel = "Core.SyncRbDel";
        public static string SyncRbDelComplete = "Core.SyncRbDelComplete";
        public static string SyncRestore = "Core.SyncRestore";
        public static string SyncRestoreComplete = "Core.SyncRestoreComplete";

        /// <summary>
        /// DownloadImage has both a Complete key and a Failed key. CheckDownloadUrl and
        /// CheckSyncDownloadUrl have only CheckDownloadUrlComplete declared.
        /// </summary>
        public static string DownloadImage = "Core.DownloadImage";
        public static string DownloadImageComplete = "Core.DownloadImageComplete";
        public static string DownloadImageFailed = "Core.DownloadImageFailed";
        public static string CheckDownloadUrl = "Core.CheckDownloadUrl";
        public static string CheckSyncDownloadUrl = "Core.CheckSyncDownloadUrl";
        public static string CheckDownloadUrlComplete = "Core.CheckDownloadUrlComplete";

        //user message 
        public static string GetFriendList = "Core.GetFriendList";
        /// <summary>
        /// The text of these message keys repeats the field name, except GetSysMsgList, whose text
        /// is "Core.SysMsgList".
        /// </summary>
        public static string ResaveFileToSkyDrive = "Core.ResaveFileToSkyDrive";
        public static string SendUserMsg = "Core.SendUserMsg";
        public static string SysMsgFeedBack = "Core.SysMsgFeedBack";
        public static string GetSysMsgList = "Core.SysMsgList";
        public static string GetTopicList = "Core.GetTopicList";
        public static string GetUserMsgList = "Core.GetUserMsgList";
        public static string CheckUnreadSysMsgCount = "Core.CheckUnreadSysMsgCount";
        public static string CheckUnreadUserMsgCount = "Core.CheckUnreadUserMsgCount";
        public static string GetUserMsgAffixFileList = "Core.GetUserMsgAffixFileList";
        public static string GetSysMsgInfo = "Core.GetSysMsgInfo";



        /// <summary>
        /// Each of these adds "Complete" to its request's text. That includes
        /// GetSysMsgListComplete, whose text is "Core.SysMsgListComplete".
        /// </summary>
        public static string GetFriendListComplete = "Core.GetFriendListComplete";
        public static string ResaveFileToSkyDriveComplete = "Core.ResaveFileToSkyDriveComplete";
        public static string SendUserMsgComplete = "Core.SendUserMsgComplete";
        public static string SysMsgFeedBackComplete = "Core.SysMsgFeedBackComplete";
        public static string GetSysMsgListComplete = "Core.SysMsgListComplete";
        public static string GetTopicListComplete = "Core.GetTopicListComplete";
        public static string GetUserMsgListComplete = "Core.GetUserMsgListComplete";
       public static string CheckUnreadSysMsgCountComplete= "Core.CheckUnreadSysMsgCountComplete";
       public static string CheckUnreadUserMsgCountComplete= "Core.CheckUnreadUserMsgCountComplete";
       public static string GetUserMsgAffixFileListComplete = "Core.GetUserMsgAffixFileListComplete";
       public static string GetSysMsgInfoComplete= "Core.GetSysMsgInfoComplete";
       #endregion

       #region CircleNote
       /// <summary>
       /// Note keys come in request and Complete pairs, and their text repeats the field name
       /// exactly.
       /// </summary>
       public static string CreatNote = "Core.CreatNote";
       public static string CreatNoteComplete = "Core.CreatNoteComplete";
       public static string NoteList = "Core.NoteList";
       public static string NoteListComplete = "Core.NoteListComplete";
       public static string DeletetNote = "Core.DeletetNote";
       public static string DeletetNoteComplete = "Core.DeletetNoteComplete";
       public static string NoteDetail = "Core.NoteDetail";
       public static string NoteDetailComplete = "Core.NoteDetailComplete";
       public static string NoteSearch = "Core.NoteSearch";
       public static string NoteSearchComplete = "Core.NoteSearchComplete";
       #endregion


       #region Circle
       /// <summary>
       /// Circle is the only key in this group without a Complete partner. Every other key here
       /// pairs with one, such as CategorieList and CategorieListComplete.
       /// </summary>
       public static string Circle = "Core.Circle";
       public static string CircleList = "Core.CircleList";
       public static string CircleListComplete = "Core.CircleListComplete";
       public static string SubjectList = "Core.SubjectList";
       public static string SubjectListComplete = "Core.SubjectListComplete";
       public static string SubjectContent = "Core.SubjectContent";
       public static string SubjectContentComplete = "Core.SubjectContentComplete";
       public static string ReplieList = "Core.ReplieList";
       public static string ReplieListComplete = "Core.ReplieListComplete";
       public static string NewSubject = "Core.NewSubject";
       public static string NewSubjectComplete = "Core.NewSubjectComplete";
       public static string ReplySubject = "Core.ReplySubject";
       public static string ReplySubjectComplete = "Core.ReplySubjectComplete";
       public static string SubjectAffixFileList = "Core.SubjectAffixFileList";
       public static string SubjectAffixFileListComplete = "Core.SubjectAffixFileListComplete";
       public static string ResaveSubjectAffixFile = "Core.ResaveSubjectAffixFile";
       public static string ResaveSubjectAffixFileComplete = "Core.ResaveSubjectAffixFileComplete";
       public static string CategorieList = "Core.CategorieList";
       public static string CategorieListComplete = "Core.CategorieListComplete";
       #endregion
    }



}
