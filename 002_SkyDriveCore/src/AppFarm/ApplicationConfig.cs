using System.Windows;
using System.Windows.Resources;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using System.Resources;
using Microsoft.Phone;
using ProjectCore.Config;
namespace SkyDriveCore.AppFarm
{
    /// <summary>
    /// Folder names and settings key names. It extends CoreConfig, which SyncViewModel reads
    /// directly for URL and event-argument keys.
    /// </summary>
    public class ApplicationConfig : CoreConfig
    {

        public static string SyncFileDirectory = "Sync_Files";
        public static string MyFileDirectory = "MyFiles";
        public static string MyDocumentDirectory = "MyDocuments";
        public static string MyMusicDirectory = "MyMusic";
        public static string MyPictureDirectory = "MyPictures";
        public static string MyVideoDirectory = "MyVideos";

        /// <summary>
        /// Page size for folder listings. NewData asks for this many items per page, and RefreshNow
        /// falls back to it when nothing is loaded yet.
        /// </summary>
        public const  int  DataLimit  =20;


        #region 个人配置

        #region 用户配置
        /// <summary>
        /// 自动登录 配置
        /// </summary>
        public static string AutoLogin = "AutoLogin";

        /// <summary>
        /// 用户名 配置
        /// </summary>
        public static string CurrentUserName = "UserName";


        /// <summary>
        /// 密码 配置
        /// </summary>
        public static string CurrentPassword = "Password";


        /// <summary>
        /// 下载列表
        /// </summary>
        public static string DownloadingList = "DownloadingList";

        /// <summary>
        /// 下载完成列表
        /// </summary>
        public static string DownloadCompleteList = "DownloadCompleteList";

        /// <summary>
        /// 上传列表
        /// </summary>
        public static string UploadList = "UploadList";

        /// <summary>
        /// 同步列表
        /// </summary>
        public static string SyncBoxList = "SyncBoxList";

        /// <summary>
        /// These are key names, not values. Code that writes an entry and code that reads it must
        /// use the same string, so renaming one leaves data saved under the old name unreachable.
        /// </summary>
        public static string SkyDriveList = "SkyDriveList";

        public static string SetingList = "SetingList";

        public static string UserInfoFileName = "UserInfo";

        public static string UserMessage = "UserMessage";

        public static string UserNote = "UserNote";

        public static string UserFriendList = "UserFriendList";

        public static string CircleList = "CircleList";

        public static string UserList = "UserList";

        public static string UserData = "UserData";

        #endregion

        public static string DeletedItem = "DeletedItem";

        public static string ShareFiles = "ShareFiles";

        public static string ShareFloders = "ShareFloders";

        #endregion
    }
}
