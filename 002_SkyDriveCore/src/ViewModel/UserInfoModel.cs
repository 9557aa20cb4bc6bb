/*
 * Signs the user out: both the clear command and the Logout event call ClearUser. ClearUser starts
 * background work that persists the current application data, resets it and blanks the stored
 * credentials. When that work completes, it fires SkyDriveEvent.ClearUser. Navigation to the login
 * page is raised at once, without waiting for the background work.
 */
using ProjectBase.Event;
using ProjectBase.Util;
using ProjectCore.Event;
using ProjectCore.mvvm;
using ProjectCore.Protocol.UserProtocol;
using SkyDriveCore.AppFarm;
using SkyDriveCore.Event;

namespace SkyDriveCore.ViewModel
{
    public class UserInfoModel
    {
        public LoginResponse UserInfo
        {
            // Not cached: each read goes to ApplicationDatas.Current, so it follows any reset done
            // by ClearUser.
            get { return ApplicationDatas.Current.UserInfo; }
        }

        public ActionCommand<object> ClearUserCommand { get; private set; }

        public UserInfoModel()
        {
            RegisterCommand();
            // A Logout raised elsewhere takes the same path as the command, passing a null
            // parameter.
            EventDispatcher.RegisterHandler(CoreEventKeys.Logout, Logout);
        }

        public void RegisterCommand()
        {
            ClearUserCommand = new ActionCommand<object>(p =>
            {
                ClearUser(p);
            });
        }

        private void Logout(object sender, CommonEventArgs e)
        {
            ClearUser(null);
        }

        private void ClearUser(object parameter)
        {
            AppUtil.BackgroundAsyn(() =>
            {
                // Saved before InitDatas, which clears this same object on the UI thread, so
                // ApplicationTombstone receives the data as it stood before the reset.
                ApplicationDatas datas = ApplicationDatas.Current;
                ApplicationService.ApplicationTombstone(datas);
                //清空数据
                ApplicationDatas.InitDatas();

                //清除用户名、密码
                IsolatedStorageHelper.Save(ApplicationConfig.CurrentUserName, "");
                IsolatedStorageHelper.Save(ApplicationConfig.CurrentPassword, "");
                IsolatedStorageHelper.Save();
            }, (o, e) =>
            {
                EventDispatcher.FireEvent(null, SkyDriveEvent.ClearUser, new CommonEventArgs());
            });

            // This runs right after the background work is scheduled, so the login page can appear
            // before the data and credentials are cleared.
            EventDispatcher.NavigationEvent(null, new CommonEventArgs(BaseEventKeys.NavigateKey, NavigaitonEventKeys.Login));
        }
    }
}
