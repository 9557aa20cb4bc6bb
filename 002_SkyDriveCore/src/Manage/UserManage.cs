/*
 * Handles the login reply on the user side. LoginComplete keeps a valid reply as the current user
 * and sets the upload URL. It then prepares that user's storage folder on a background thread and
 * navigates to the main page. Folder preparation either restores saved data from an existing
 * folder or creates a new folder tree, and then raises LoginInit on the UI thread.
 * StartEventAccept and StopEventAccept register and remove the same six handlers, five of which
 * are empty.
 */
using System;
using ProjectBase.Event;
using ProjectCore.Event;
using ProjectCore.Protocol;
using SkyDriveCore.AppFarm;
using SkyDriveCore.Event;
using ProjectCore.Protocol.UserProtocol;
using ProjectCore.Util;
using ProjectCore.Config;
using System.IO.IsolatedStorage;
using System.IO;
using ProjectBase.Util;
namespace SkyDriveCore.Manage
{
    public class UserManage:ManageBase
    {
        public static UserManage Current { get; set; }

        /// <summary>
        /// The static constructor creates the single instance; the setter on Current is public, so
        /// other code can replace it.
        /// </summary>
        static UserManage()
        {
            Current = Current ?? new UserManage();
        }

        private UserManage()
        {
        }
        void LoginComplete(object sender, CommonEventArgs e)
        {
            if (e == null)
            {
                return;
            }
            LoginResponse res = e.Get<LoginResponse>(BaseEventKeys.Protocol);
            // Replies with an error text, no user name, or no response at all are ignored, and the
            // previous UserInfo stays in place.
            if (res == null || !string.IsNullOrEmpty(res.error) || res.user_name == null)
            {
                return;
            }
            ApplicationDatas.Current.UserInfo = res;
            if (ApplicationDatas.Current.UserInfo.upload != null)
            {
                CoreConfig.UploadUrl = ApplicationDatas.Current.UserInfo.upload.normal_upload_url + "?ac=android_upload";
            }
            // The email, not user_name, names the local folder. UserDataInit returns at once and
            // works in the background, so the navigation below is requested before the folder is
            // restored or created.
            UserDataInit(res.email);
            EventDispatcher.NavigationEvent(null, new CommonEventArgs(BaseEventKeys.NavigateKey, NavigaitonEventKeys.MainPage));
         
        }
        void UserInfo(object sender, CommonEventArgs e)
        {
        }
        void UserSpace(object sender, CommonEventArgs e)
        { }
        void UserTakespc(object sender, CommonEventArgs e)
        { }
        void Weibo(object sender, CommonEventArgs e)
        { }
        void UpdataWeibo(object sender, CommonEventArgs e)
        { }

        void UserDataInit(string UserName)
        {
            if (string.IsNullOrEmpty(UserName))
            {
                return;
            }
            AppUtil.BackgroundAsyn(() => 
            {
                // Any exception here is swallowed, and because it skips the ExecuteOnUI call,
                // LoginInit is then not raised.
                try
                {
                    if (FileMan.DirectoryExists(UserName))
                    {
                        ApplicationService.ApplicationRestoreFromUserName(UserName);
                    }
                    else
                    {
                        CreateUserFloder(UserName);
                    }
                    AppUtil.ExecuteOnUI(() =>
                    {
                        EventDispatcher.FireEvent(SkyDriveEvent.LoginInit, new CommonEventArgs());
                    });
                }
                catch (Exception)
                {
                }
            });
        }

        public void ClearUserInfo()
        {
        }

        public void StartEventAccept()
        {
            EventDispatcher.RegisterHandler(CoreEventKeys.LoginComplete, LoginComplete);
            EventDispatcher.RegisterHandler(CoreEventKeys.UserInfoComplete, UserInfo);
            EventDispatcher.RegisterHandler(CoreEventKeys.UserSpaceComplete, UserSpace);
            EventDispatcher.RegisterHandler(CoreEventKeys.UserTakespcComplete, UserTakespc);
            EventDispatcher.RegisterHandler(CoreEventKeys.WiboComplete, Weibo);
            EventDispatcher.RegisterHandler(CoreEventKeys.WiboUpdateComplete, UpdataWeibo);
	    }

        public void StopEventAccept()
        {
            EventDispatcher.UnRegisterHandler(CoreEventKeys.LoginComplete, LoginComplete);
            EventDispatcher.UnRegisterHandler(CoreEventKeys.UserInfoComplete, UserInfo);
            EventDispatcher.UnRegisterHandler(CoreEventKeys.UserSpaceComplete, UserSpace);
            EventDispatcher.UnRegisterHandler(CoreEventKeys.UserTakespcComplete, UserTakespc);
            EventDispatcher.UnRegisterHandler(CoreEventKeys.WiboComplete, Weibo);
            EventDispatcher.UnRegisterHandler(CoreEventKeys.WiboUpdateComplete, UpdataWeibo);
	    }
        void CreateUserFloder(string name)
        {
            using (IsolatedStorageFile file=IsolatedStorageFile.GetUserStoreForApplication())
            {
                // An existing user folder is left as it is, so its subfolders are neither checked
                // nor created.
                if (file.DirectoryExists(name))
                {
                    return;
                }
                file.CreateDirectory(name);
                file.CreateDirectory(Path.Combine(name,ApplicationConfig.SyncFileDirectory));
                file.CreateDirectory(Path.Combine(name, CoreConfig.DownloadBuffingFolder));
            }
        }
    }
}
