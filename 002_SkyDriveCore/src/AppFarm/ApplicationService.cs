/*
 * Coordinates the application's lifetime through static steps that share state in
 * ApplicationDatas.Current and CoreConfig. ApplicationInitialize starts the services' event
 * handlers, reads the stored user name and settings, and then raises InitializeComplete.
 * ApplicationStart then picks the login page, an automatic login, or an offline restore. The
 * tombstone and restore methods pair up around suspension: downloads are paused before data is
 * saved, and the login URLs and some handlers are reset after data comes back. The path helpers
 * build per-user relative paths of the form user\folder\id.
 */
using System;
using System.Linq;
using System.Windows;
using SkyDriveCore.Event;
using SkyDriveCore.Manage;
using ProjectBase.Event;
using ProjectCore.Controller;
using System.IO.IsolatedStorage;
using ProjectCore.Util;
using System.IO;
using ProjectCore.Service;
using ProjectCore.Model;
using ProjectBase.Util;
using ProjectCore.Config;
using ProjectCore.Protocol;
using ProjectCore.Protocol.UserProtocol;
using System.Text;
namespace SkyDriveCore.AppFarm
{
    public class ApplicationService
    {
        public static bool Initialized { get; private set; }
        public static bool ServeStarted { get; private set; }
        public static bool LocalDataLoaded { get; private set; }
        public static bool  InitializeCompleted { get; private set; }

        public static event Action InitializeComplete;
        public static event Action StartComplete;

        /// <summary>
        /// Order matters here: services start before local data is read, and InitializeCompleted is
        /// set to true before InitializeComplete is raised, so handlers already see the flag.
        /// </summary>
        public static void ApplicationInitialize()
        {
            ApplicationStartService();
            InitializeLocalData();
            InitializeResource();
            LoadLocalData();
            InitializeCompleted = true;
            if (InitializeComplete!=null)
            {
                InitializeComplete();
            }
        }
        /// <summary>
        /// NetService is initialized first. The download and upload managers are initialized rather
        /// than registered for events, and ApplicationStopService leaves them and NetService
        /// untouched.
        /// </summary>
        public static void ApplicationStartService()
        {
            NetService.Instance.Init();
            SyncFileManage.Current.StartEventAccept();
            FileManage.Current.StartEventAccept();
            FolerService.Current.StartEventAccept();
            FileService.Current.StartEventAccept();
            UserService.Current.StartEventAccept();
            RecycleBinService.Current.StartEventAccept();
            SyncService.Current.StartEventAccept();
            DownLoadManage.Current.Initialize();
            UploadManage.Current.Initialize();
            MsgService.Current.StartEventAccept();
            ImageDownloadService.Current.StartEventAccept();
            OtherService.Current.StartEventAccept();
            NoteService.Current.StartEventAccept();
            CircleService.Current.StartEventAccept();
            ShareFileMange.Current.StartEventAccept();
            ServeStarted = true;
        }

        public static void ApplicationStopService()
        {
            SyncFileManage.Current.StopEventAccept();
            FileManage.Current.StopEventAccept();
            FolerService.Current.StopEventAccept();
            FileService.Current.StopEventAccept();
            UserService.Current.StopEventAccept();
            RecycleBinService.Current.StopEventAccept();
            SyncService.Current.StopEventAccept();
            MsgService.Current.StopEventAccept();
            NoteService.Current.StopEventAccept();
            CircleService.Current.StopEventAccept();
            ImageDownloadService.Current.StopEventAccept();
            OtherService.Current.StopEventAccept();
            ShareFileMange.Current.StopEventAccept();
            ServeStarted = false;
        }
        public static void InitializeLocalData()
        {
            // If the stored user name is null or empty, no settings are restored, and
            // ApplicationStart then sends the user to the login page.
            ApplicationDatas.Current.CurrentUserName = IsolatedStorageHelper.Get<string>(ApplicationConfig.CurrentUserName);
            NetService.CheckNet();
            if (!string.IsNullOrEmpty(ApplicationDatas.Current.CurrentUserName))
            {
                // Settings are kept per user, at the user name combined with
                // ApplicationConfig.SetingList, and the assignment to ApplicationDatas is handed
                // to the UI thread through AppUtil.ExecuteOnUI.
                SettingManage seting = TombstoneUtil.Restore<SettingManage>(Path.Combine(ApplicationDatas.Current.CurrentUserName, ApplicationConfig.SetingList));
                AppUtil.ExecuteOnUI(() => 
                {
                    ApplicationDatas.Current.Setting = seting;
                });
            }
        }
        public static void LoadLocalData()
        {
        }
        public static void InitializeResource()
        {
           
        }
        /// <summary>
        /// Both overloads pause all downloads before saving; this one passes the given
        /// ApplicationDatas to Tombstone.
        /// </summary>
        public static void ApplicationTombstone()
        {
            DownLoadManage.Current.PauseAll();
            ApplicationDatas.Tombstone();
        }
        public static void ApplicationTombstone(ApplicationDatas data)
        {
            DownLoadManage.Current.PauseAll();
            ApplicationDatas.Tombstone(data);
        }
        /// <summary>
        /// Restore hands UserInfo to the UI thread, so its URLs are taken there, after it, and the
        /// services that hold them are registered again, as after a login.
        /// </summary>
        public static void ApplicationRestore()
        {
            // Restore runs on the calling thread, which is a background thread when called from
            // ApplicationStart's offline branch; only the URL and handler reset goes to the UI
            // thread.
            ApplicationDatas.Restore();
            AppUtil.ExecuteOnUI(() =>
            {
                SetUserUrl(ApplicationDatas.Current.UserInfo);
                UserService.Current.StopEventAccept();
                UserService.Current.StartEventAccept();
                MsgService.Current.StopEventAccept();
                MsgService.Current.StartEventAccept();
                NoteService.Current.StopEventAccept();
                NoteService.Current.StartEventAccept();
            });
        }

        /// <summary>
        /// The server URLs of the login reply, taken by LoginComplete and after a restore.
        /// </summary>
        public static void SetUserUrl(LoginResponse result)
        {
            // UploadUrl changes only when the reply carries upload data: normal_upload_url X
            // becomes X?ac=android_upload. The other URLs are assigned even when they are null.
            if (result.upload != null)
            {
                CoreConfig.UploadUrl = result.upload.normal_upload_url + "?ac=android_upload";
            }

            CoreConfig.MsgUrl = result.msg_url;
            CoreConfig.FriendListUrl = result.friends_url;
            CoreConfig.AttachmentListUrl = result.attachment_list_url;
            CoreConfig.AttachmentSaveUrl = result.attachment_save_url;
            CoreConfig.NoteUrl = result.note_url;
        }
        public static void ApplicationRestoreFromUserName(string name)
        {
            ApplicationDatas.RestoreFromUserName(name);
        }

        public static void ApplicationStart()
        {
            // The || stops at an empty user name, so Setting is read only when a user name exists,
            // which is the only case where InitializeLocalData assigns it.
            if (string.IsNullOrEmpty(ApplicationDatas.Current.CurrentUserName)||!ApplicationDatas.Current.Setting.AutoLogin)
            {
                EventDispatcher.NavigationEvent(null, new CommonEventArgs(BaseEventKeys.NavigateKey,NavigaitonEventKeys.Login));
            }
            else
            {
                // Online, the stored user name and password are sent as a Login event and a
                // loading popup is shown. Offline, the saved data is restored on a background
                // thread with no server call.
                if (NetService.IsNetworkAvailable)
                {
                    CommonEventArgs e = new CommonEventArgs();
                    e.Add(CoreConfig.UserName, ApplicationDatas.Current.CurrentUserName);
                    e.Add(CoreConfig.Password, IsolatedStorageHelper.Get<string>(ApplicationConfig.CurrentPassword));
                    EventDispatcher.FireEvent(null, ProjectCore.Event.CoreEventKeys.Login, e);
                    PopupUtil.Instance.ShowMessageLoading(StringResource.Loging);
                }
                else
                {
                    AppUtil.BackgroundAsyn(() => { ApplicationRestore(); });
                }
                // This navigation happens right away, before any login result arrives.
                // UserModel.LoginComplete navigates to the main page again on success.
                EventDispatcher.NavigationEvent(null, new CommonEventArgs(BaseEventKeys.NavigateKey, NavigaitonEventKeys.MainPage));
            }
            if (StartComplete!=null)
            {
                StartComplete();
            }
        }

        /// <summary>
        /// Null info returns an empty string rather than null; user U and Id 7 give
        /// U\&lt;SyncFileDirectory&gt;\7.
        /// </summary>
        public static string GetFileSavePath(SyncFileInfo info)
        {
            if (info == null)
            {
                return "";
            }
            else
            {
                return ApplicationDatas.Current.CurrentUserName + "\\" + ApplicationConfig.SyncFileDirectory + "\\" + info.Id;
            }
        }
        /// <summary>
        /// The area_id string picks the subfolder: "3" with Id 7 gives
        /// U\&lt;MyPictureDirectory&gt;\7. Any other area_id appends no folder, which gives U\\7
        /// with two separators.
        /// </summary>
        public static string GetFileSavePath(SdFileInfo info)
        {
            if (info == null)
            {
                return "";
            }
            else
            {
                StringBuilder sb = new StringBuilder();
                sb.Append(ApplicationDatas.Current.CurrentUserName + "\\");
                switch (info.area_id)
                {
                    case "1":
                        sb.Append(ApplicationConfig.MyFileDirectory);
                        break;
                    case "2":
                        sb.Append(ApplicationConfig.MyDocumentDirectory);
                        break;
                    case "3":
                        sb.Append(ApplicationConfig.MyPictureDirectory);
                        break;
                    case "4":
                        sb.Append(ApplicationConfig.MyMusicDirectory);
                        break;
                    case "5":
                        sb.Append(ApplicationConfig.MyVideoDirectory);
                        break;
                }
                sb.Append("\\" + info.Id);
                return sb.ToString();
            }
        }
        /// <summary>
        /// Both GetBuffingPath overloads use the same buffer folder, so an SdFileInfo and a
        /// SyncFileInfo with equal Id map to the same path.
        /// </summary>
        public static string GetBuffingPath(SdFileInfo info)
        {
            if (info == null)
            {
                return "";
            }
            else
            {
                return ApplicationDatas.Current.CurrentUserName + "\\" + CoreConfig.DownloadBuffingFolder + "\\" + info.Id;
            }
        }
        public static string GetBuffingPath(SyncFileInfo info)
        {
            if (info == null)
            {
                return "";
            }
            else
            {
                return ApplicationDatas.Current.CurrentUserName + "\\" + CoreConfig.DownloadBuffingFolder + "\\" + info.Id;
            }
        }
        /// <summary>
        /// Fills the given request in place from UserInfo, so it needs UserInfo set by a login or
        /// restore; a null UserInfo throws NullReferenceException.
        /// </summary>
        public static void GetRequstBase(SkyDriveRequstBase r)
        {
            r.source = ApplicationDatas.Current.UserInfo.resource;
            r.user_id = ApplicationDatas.Current.UserInfo.user_id;
        }
        /// <summary>
        /// Returns false for null args, and for args carrying a NetErr string, which is first shown
        /// as a tip.
        /// </summary>
        public static bool CheckArgs(CommonEventArgs e)
        {
            if (e==null)
            {
                return false;
            }
            if (e.Get<string>(CoreConfig.NetErr) != null)
            {
                PopupUtil.Instance.ShowTip(e.Get<string>(CoreConfig.NetErr), 0.9, 3000);
                return false;
            }
            return true;
        }
    }
}
