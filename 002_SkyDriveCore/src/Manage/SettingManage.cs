/*
 * Holds two user settings, sync-box activation and auto-login, as bindable properties whose
 * setters raise a change notification, and copies both from another instance.
 */
using System.IO.IsolatedStorage;
using ProjectCore.mvvm;

namespace SkyDriveCore.Manage
{
    public class SettingManage : BaseNotify
    {
        /// <summary>
        /// Auto-login starts on, while activation starts off.
        /// </summary>
        private bool _autoLogin = true;

        // 是否已激活同步盘
        private bool _isActivated;

        public bool IsActivatedSyncBox
        {
            get { return _isActivated; }
            set
            {
                // Each assignment notifies, even when the value is unchanged.
                _isActivated = value;
                RaisePropertyChanged("IsActivatedSyncBox");
            }
        }

        /// <summary>
        /// 是否设置了自动登录
        /// </summary>
        public bool AutoLogin
        {
            get { return _autoLogin; }
            set
            {
                _autoLogin = value;
                RaisePropertyChanged("AutoLogin");
            }
        }

        public void Copy(SettingManage m)
        {
            // Assigning through the properties makes each copied value notify its listeners.
            IsActivatedSyncBox = m.IsActivatedSyncBox;
            AutoLogin = m.AutoLogin;
        }
    }
}
