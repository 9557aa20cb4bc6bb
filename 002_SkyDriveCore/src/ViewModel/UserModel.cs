/*
 * Backs the login, registration and account screens: it holds the typed user name, password and
 * verification code, checks them, and turns each bound command into a request object fired through
 * EventDispatcher under a CoreEventKeys key. Replies come back as completion events, whose
 * handlers the constructor registers through StartEventAccept and StopEventAccept removes. Each
 * handler reads its response from the BaseEventKeys.Protocol slot, closes or shows PopupUtil
 * popups, and writes results into the shared ApplicationDatas.Current state. A successful login
 * saves the credentials, prepares a per-user isolated-storage folder on a background thread and
 * navigates to the main page. AutoLogin, FriendList and UserQuestion have no field of their own
 * and read and write ApplicationDatas.Current directly, so other code shares their values.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Text.RegularExpressions;
using System.Collections.ObjectModel;
using Microsoft.Phone.Controls;
using System.IO.IsolatedStorage;
using ProjectCore.Config;
using ProjectCore.mvvm;
using ProjectCore.Model;
using ProjectCore.Protocol;
using UserProtocol = ProjectCore.Protocol.UserProtocol;
using ProjectCore.Util;
using ProjectCore.Event;
using ProjectBase.Event;
using ProjectBase.Util;
using SkyDriveCore.AppFarm;
using SkyDriveCore.Event;
using System.Windows.Threading;

namespace SkyDriveCore.ViewModel
{
    /// <summary>
    /// View model for the account screens, built on BaseNotify; every property in the propertys
    /// region raises a change notification from its setter.
    /// </summary>
    public class UserModel : BaseNotify
    {
        #region propertys

        /// <summary>
        /// Starts as an empty string; LoginComplete sets it to null after saving the credentials,
        /// and ClearUserNameOrPwd resets it to empty.
        /// </summary>
        string _userName = "";
        public string UserName
        {
            get
            {
                return _userName;
            }
            set
            {
                _userName = value;
                RaisePropertyChanged(() => UserName);
            }
        }

        /// <summary>
        /// Register sends this value as a SHA-1 hash, while Login and RegisterComplete pass it
        /// unhashed in their Login event arguments.
        /// </summary>
        public string _password = "";
        public string Password
        {
            get
            {
                return _password;
            }
            set
            {
                _password = value;
                RaisePropertyChanged(() => Password);
            }
        }

        /// <summary>
        /// Register copies this into the request's code field unchanged, so it is sent empty if the
        /// user typed no code.
        /// </summary>
        public string _valiCode = "";
        public string ValiCode
        {
            get
            {
                return _valiCode;
            }
            set
            {
                _valiCode = value;
                RaisePropertyChanged(() => ValiCode);
            }
        }

        /// <summary>
        /// Has no backing field: it reads and writes the shared setting, so code that changes
        /// ApplicationDatas.Current.Setting.AutoLogin elsewhere changes this value without a
        /// notification from this class.
        /// </summary>
        public bool AutoLogin
        {
            get
            {
                return ApplicationDatas.Current.Setting.AutoLogin;
            }
            set
            {
                ApplicationDatas.Current.Setting.AutoLogin = value;
                RaisePropertyChanged(() => AutoLogin);
            }
        }

        /// <summary>
        /// Set to true each time a login or registration is fired (Login, Register and
        /// RegisterComplete); no method in this class sets it back to false.
        /// </summary>
        public bool _disposing = false;
        public bool Disposing
        {
            get
            {
                return _disposing;
            }
            set
            {
                 _disposing = value;
                 RaisePropertyChanged(() => Disposing);
            }
        }

        /// <summary>
        /// Wraps the app-wide friend list. FriendListComplete replaces it when a full-list reply
        /// arrives, and the SkyDriveEvent.FriendList handler fetches only while its Count is zero.
        /// </summary>
        public ObservableCollection<FriendInfo> FriendList
        {
            get
            {
                return ApplicationDatas.Current.FriendList;
            }
            set
            {
                ApplicationDatas.Current.FriendList = value;
                RaisePropertyChanged("FriendList");
            }
        }

        /// <summary>
        /// Search results are kept apart from FriendList so a keyword search does not overwrite the
        /// full list. FriendListComplete sets this to null when a search finds nothing, so bindings
        /// must accept null.
        /// </summary>
        private ObservableCollection<FriendInfo> _searchFriends = new ObservableCollection<FriendInfo>();
        public ObservableCollection<FriendInfo> SearchFriends
        {
            get
            {
                return _searchFriends;
            }
            set
            {
                _searchFriends = value;
                RaisePropertyChanged("SearchFriends");
            }
        }

        /// <summary>
        /// Mirrors user_question on the shared UserInfo; UserQuestionComplete assigns through this
        /// property so that the change is announced.
        /// </summary>
        public string UserQuestion
        {
            get
            {
                return ApplicationDatas.Current.UserInfo.user_question;
            }
            set
            {
                ApplicationDatas.Current.UserInfo.user_question = value;
                RaisePropertyChanged("UserQuestion");
            }
        }

        #endregion

        #region commands
        /// <summary>
        /// Each command is created once in ConnectCommand; the private setters leave views able
        /// only to bind to them and execute them.
        /// </summary>
        public ActionCommand<object> LoginCommand
        {
            get;
            private set;
        }

        public ActionCommand<object> RegisterCommand
        {
            get;
            private set;
        }

        public ActionCommand<object> GotoRegisterCommand
        {
            get;
            private set;
        }

        /// <summary>
        /// Despite the Get prefix, this and the following commands hold actions, not data;
        /// executing one fires the matching request.
        /// </summary>
        public ActionCommand<object> GetUserInfo
        {
            get;
            private set;
        }

        public ActionCommand<object> GetUserSpace
        {
            get;
            private set;
        }

        public ActionCommand<object> Takespc
        {
            get;
            private set;
        }

        public ActionCommand<object> GetWeibo
        {
            get;
            private set;
        }

        public ActionCommand<object> WeiboUpdata
        {
            get;
            private set;
        }

        public ActionCommand<object> GetValiCodeCommand
        {
            get;
            private set;
        }

        public ActionCommand<object> GetFriendListCommand
        {
            get;
            private set;
        }

        public ActionCommand<object> SearchFriendListCommand
        {
            get;
            private set;
        }

        public ActionCommand<object> UpdataNickCommand
        {
            get;
            private set;
        }

        public ActionCommand<object> GetUserQuestionCommand
        {
            get;
            private set;
        }

        #endregion

        /// <summary>
        /// Builds the commands before registering the reply handlers; InitializeData does nothing.
        /// Each constructed instance registers its own handlers with EventDispatcher, and
        /// StopEventAccept is the matching call that removes them.
        /// </summary>
        public UserModel()
        {
            ConnectCommand();
            StartEventAccept();
            InitializeData();
        }

        public void InitializeData()
        {
        }

        /// <summary>
        /// Each lambda calls the one-argument overload of its method and passes the command
        /// parameter straight through. The two-argument overloads with the same names (UserInfo,
        /// UserSpace, Weibo and so on) are the reply handlers registered in StartEventAccept.
        /// </summary>
        public void ConnectCommand()
        {
            LoginCommand = new ActionCommand<object>(p => { Login(p);});
            RegisterCommand = new ActionCommand<object>(p => {Register(p); });
            GetFriendListCommand = new ActionCommand<object>(p => { GetFriendList(p); });
            SearchFriendListCommand = new ActionCommand<object>(p => { SearchFriendList(p); });
            GotoRegisterCommand = new ActionCommand<object>(p => { GotoRegister(p); });
            GetUserInfo = new ActionCommand<object>(p => { UserInfo(p); });
            GetUserSpace = new ActionCommand<object>(p => { UserSpace(p); });
            Takespc = new ActionCommand<object>(p => { UserTakespc(p); });
            GetWeibo = new ActionCommand<object>(p => { Weibo(p); });
            WeiboUpdata = new ActionCommand<object>(p => { UpdataWeibo(p); });
            UpdataNickCommand = new ActionCommand<object>(p => { UpdataNick(p); });
            GetUserQuestionCommand = new ActionCommand<object>(p => { GetUserQuestion(p); });
            GetValiCodeCommand = new ActionCommand<object>(p => { GetValiCode(p); });
        }

        /// <summary>
        /// Queues the folder work on a background thread through AppUtil.BackgroundAsyn. If a
        /// folder named after the user exists, state is restored from it. UserInfo is then replaced
        /// by the fresh login response and the AutoLogin value read beforehand is written back, so
        /// the restore cannot change either. Otherwise a new folder tree is created. Any exception
        /// in either stage is swallowed, and then LoginInit is not fired.
        /// </summary>
        private void UserDataInit(string UserName, UserProtocol.LoginResponse info)
        {
            // An empty or null name returns at once: no folder is touched and LoginInit is never
            // fired.
            if (string.IsNullOrEmpty(UserName))
            {
                return;
            }
            AppUtil.BackgroundAsyn(
            () =>
            {
                try {
                    if (FileMan.DirectoryExists(UserName)) {
                        bool autologin = ApplicationDatas.Current.Setting.AutoLogin;
                        ApplicationService.ApplicationRestoreFromUserName(UserName);
                        ApplicationDatas.Current.UserInfo = info;
                        ApplicationDatas.Current.Setting.AutoLogin = autologin;
                    }
                    else {
                        CreateUserFloder(UserName);
                    }
                    // LoginInit is raised on the UI thread only after the restore or creation
                    // above has finished, so listeners see the prepared user state.
                    AppUtil.ExecuteOnUI(

                        () =>
                        {
                            try {
                                EventDispatcher.FireEvent(SkyDriveEvent.LoginInit, new CommonEventArgs());
                            }
                            catch (Exception) {
                            }
                        });
 
                }catch(Exception)
                {
                }
            });
        }

        /// <summary>
        /// Creates the user's root folder and its fixed set of subfolders in the application's
        /// isolated store; the using block disposes the store handle. If the root already exists it
        /// returns at once without looking at the subfolders. Example: for name "user1" it creates
        /// user1, then user1 combined with each configured folder name from ApplicationConfig and
        /// CoreConfig.
        /// </summary>
        private void CreateUserFloder(string name)
        {
            using (IsolatedStorageFile f = IsolatedStorageFile.GetUserStoreForApplication())
            {
                if (f.DirectoryExists(name))
                {
                    return;
                }
                f.CreateDirectory(name);

                // Subfolders are created after the root, because each path is built under it with
                // Path.Combine.
                f.CreateDirectory(Path.Combine(name, ApplicationConfig.SyncFileDirectory));
                f.CreateDirectory(Path.Combine(name, CoreConfig.DownloadBuffingFolder));
                f.CreateDirectory(Path.Combine(name, ApplicationConfig.MyFileDirectory));
                f.CreateDirectory(Path.Combine(name, ApplicationConfig.MyDocumentDirectory));
                f.CreateDirectory(Path.Combine(name, ApplicationConfig.MyPictureDirectory));
                f.CreateDirectory(Path.Combine(name, ApplicationConfig.MyMusicDirectory));
                f.CreateDirectory(Path.Combine(name, ApplicationConfig.MyVideoDirectory));
            }
        }

        /// <summary>
        /// Each DataValidate pairs a test that is true for bad input with the tip to show for it.
        /// The code treats a true result from Validate as a failed check and returns before
        /// anything is sent.
        /// </summary>
        private void Login(object parameter)
        {
            var valiate = DataValidate.Validate(new ProjectBase.Util.DataValidate(() =>
            {
                return string.IsNullOrWhiteSpace(UserName);
            }, () =>
            {
                PopupUtil.Instance.ShowTip(StringResource.UserName_IsEmpty, 0.9, 3000);
            }),new ProjectBase.Util.DataValidate(() =>
            {
                return string.IsNullOrWhiteSpace(Password);
            }, () =>
            {
                PopupUtil.Instance.ShowTip(StringResource.Password_IsEmpty, 0.9, 3000);
            }));
            if (valiate)
            {
                return;
            }
            CommonEventArgs e = new CommonEventArgs();
            // Only the user name is trimmed; the password is passed exactly as typed. No protocol
            // object is built here: the Login event carries the two raw values, and the reply
            // arrives in LoginComplete.
            e.Add(CoreConfig.UserName, UserName.Trim());
            e.Add(CoreConfig.Password, Password);
            EventDispatcher.FireEvent(null, CoreEventKeys.Login, e);
            // The loading popup shown here is closed by PopupUtil.Instance.Stop at the start of
            // LoginComplete.
            Disposing = true;
            PopupUtil.Instance.ShowMessageLoading(StringResource.Loging);
            return;
        }

        /// <summary>
        /// Runs the same empty-field checks as Login, then checks password length and user-name
        /// format before it builds a RegisterRequst.
        /// </summary>
        private void Register(object parameter)
        {
            var valiate = DataValidate.Validate(new ProjectBase.Util.DataValidate(() =>
            {
                return string.IsNullOrWhiteSpace(UserName);
            }, () =>
            {
                PopupUtil.Instance.ShowTip(StringResource.UserName_IsEmpty, 0.9, 3000);
            }), new ProjectBase.Util.DataValidate(() =>
            {
                return string.IsNullOrWhiteSpace(Password);
            }, () =>
            {
                PopupUtil.Instance.ShowTip(StringResource.Password_IsEmpty, 0.9, 3000);
            }));

            if (valiate)
            {
                return;
            }

            // Length is counted after trimming, and 6 to 20 inclusive passes: "abc12" (5) fails
            // and "abcdef" (6) passes. "  abcdef  " also passes, and the untrimmed Password is
            // what gets hashed below.
            if (Password.Trim().Length < 6 || Password.Trim().Length > 20)
            {
                PopupUtil.Instance.ShowTip(StringResource.Password_LenghtInvalid, 0.9, 3000);
                return;
            }

            long l;
            bool IsNumeric = long.TryParse(UserName.Trim(), out l);

            if (IsNumeric)
            {
                if (!Regex.IsMatch(UserName.Trim(), StringResource.MobilRegex))
                {
                    PopupUtil.Instance.ShowTip(StringResource.Mobile_Invalid, 0.9, 3000);
                    return;
                }
            }
            else
            {          
                if (!Regex.IsMatch(UserName.Trim(), StringResource.MailRegex))
                {
                    PopupUtil.Instance.ShowTip(StringResource.Mail_Invalid, 0.9, 3000);
                    return;
                }
            }

            // The account is the trimmed name and the password is hashed with
            // UtilTools.GetHashCodeSha1.
            var requst = new UserProtocol.RegisterRequst
            {
                account = UserName.Trim(),
                passwd = UtilTools.GetHashCodeSha1(Password),
                code = ValiCode
            };
            Disposing = true;
            PopupUtil.Instance.ShowMessageLoading(StringResource.Registering);
            EventDispatcher.FireEvent(null, CoreEventKeys.Register, new CommonEventArgs(BaseEventKeys.Protocol, requst));
        }

        /// <summary>
        /// Uses the same mobile-or-mail rule as Register to choose the request type and event key,
        /// and each request carries only the trimmed name. Replies to both keys are handled by
        /// ValiCodeComplete.
        /// </summary>
        private void GetValiCode(object parameter)
        {
            if (string.IsNullOrWhiteSpace(UserName))
            {
                PopupUtil.Instance.ShowTip(StringResource.UserName_IsEmpty, 0.9, 3000);
                return;
            }

            long l;
            if (long.TryParse(UserName.Trim(), out l))
            {
                if (!Regex.IsMatch(UserName.Trim(), StringResource.MobilRegex))
                {
                    PopupUtil.Instance.ShowTip(StringResource.Mobile_Invalid, 0.9, 3000);
                    return;
                }
                var requst = new UserProtocol.MobileCodeRequst { mobile = UserName.Trim() };
                EventDispatcher.FireEvent(CoreEventKeys.MobileValicode, new CommonEventArgs(BaseEventKeys.Protocol, requst));
            }
            else
            {
                if (!Regex.IsMatch(UserName.Trim(), StringResource.MailRegex))
                {
                    PopupUtil.Instance.ShowTip(StringResource.Mail_Invalid, 0.9, 3000);
                    return;
                }
                var requst = new UserProtocol.MailCodeRequst { email = UserName.Trim() };
                EventDispatcher.FireEvent(CoreEventKeys.MailValicode, new CommonEventArgs(BaseEventKeys.Protocol, requst));
            }
            // Reached only after one of the two requests has been fired; every invalid path
            // returns before the loading popup appears.
            PopupUtil.Instance.ShowMessageLoading(StringResource.ValiCodeSending);
        }

        private void GotoRegister(object parameter)
        {
        }

        /// <summary>
        /// Expects an ExCommandParameter whose Parameter is the search text; an empty key returns
        /// without a request. The request object is passed as the event sender, which is how
        /// FriendListComplete tells a search reply from a full-list reply.
        /// </summary>
        private void SearchFriendList(object parameter)
        {
            var key = (parameter as ExCommandParameter).Parameter as string;
            if (string.IsNullOrEmpty(key))
            {
                return;
            }

            var requst = new UserProtocol.FriendListRequst
            {
                user_id = ApplicationDatas.Current.UserInfo.user_id,
                source = ApplicationDatas.Current.UserInfo.resource,
                match_key = key
            };
            EventDispatcher.FireEvent(requst, CoreEventKeys.GetFriendList, new CommonEventArgs(BaseEventKeys.Protocol, requst));
        }

        /// <summary>
        /// Requests the full list with no match_key. Unlike SearchFriendList it passes no request
        /// as sender, so FriendListComplete stores the reply in FriendList.
        /// </summary>
        private void GetFriendList(object p)
        {
            var requst = new UserProtocol.FriendListRequst
            {
                user_id= ApplicationDatas.Current.UserInfo.user_id,
                source = ApplicationDatas.Current.UserInfo.resource
            };
            EventDispatcher.FireEvent(CoreEventKeys.GetFriendList, new CommonEventArgs(BaseEventKeys.Protocol, requst));
        }

        /// <summary>
        /// Requests fresh profile data for the signed-in user; it needs
        /// ApplicationDatas.Current.UserInfo, which LoginComplete sets from the login response.
        /// </summary>
        private void UserInfo(object parameter)
        {
            var requst = new UserProtocol.UserInfoRequest();
            requst.source = ApplicationDatas.Current.UserInfo.resource;
            requst.user_id = ApplicationDatas.Current.UserInfo.user_id;
            EventDispatcher.FireEvent(null, CoreEventKeys.UserInfo, new CommonEventArgs(BaseEventKeys.Protocol, requst));
        }

        private void UserSpace(object parameter)
        {
            var requst = new UserProtocol.SpaceRequest();
            requst.source = ApplicationDatas.Current.UserInfo.resource;
            requst.user_id = ApplicationDatas.Current.UserInfo.user_id;
            EventDispatcher.FireEvent(null, CoreEventKeys.UserSpace, new CommonEventArgs(BaseEventKeys.Protocol, requst));
        }

        /// <summary>
        /// Sends the same user id and source as the other requests, with token set to an empty
        /// string; its reply handler only reports errors.
        /// </summary>
        private void UserTakespc(object parameter)
        {
            var requst = new UserProtocol.TakespcRequest();
            requst.source = ApplicationDatas.Current.UserInfo.resource;
            requst.user_id = ApplicationDatas.Current.UserInfo.user_id;
            requst.token = "";
            EventDispatcher.FireEvent(null, CoreEventKeys.UserTakespc, new CommonEventArgs(BaseEventKeys.Protocol, requst));

            return;
        }

        /// <summary>
        /// Here user_id goes through Convert.ToInt64, where other requests pass it unchanged, so it
        /// must hold a value that converts to a long before the event can fire.
        /// </summary>
        private void Weibo(object parameter)
        {
            var requst = new UserProtocol.WeiboRequest();
            requst.source = ApplicationDatas.Current.UserInfo.resource;
            requst.user_id = Convert.ToInt64(ApplicationDatas.Current.UserInfo.user_id);
            requst.user_name = ApplicationDatas.Current.UserInfo.user_name;
            requst.email = ApplicationDatas.Current.UserInfo.email;
            EventDispatcher.FireEvent(null, CoreEventKeys.Wibo, new CommonEventArgs(BaseEventKeys.Protocol, requst));
        }

        /// <summary>
        /// Sends the same user fields as Weibo plus the text from the command parameter, which must
        /// be an ExCommandParameter; the text is taken without an emptiness check.
        /// </summary>
        private void UpdataWeibo(object parameter)
        {
            var requst = new UserProtocol.UpdataWeiboRequest();
            requst.source = ApplicationDatas.Current.UserInfo.resource;
            requst.user_id = Convert.ToInt64(ApplicationDatas.Current.UserInfo.user_id);
            requst.user_name = ApplicationDatas.Current.UserInfo.user_name;
            requst.email = ApplicationDatas.Current.UserInfo.email;
            requst.weibo = (parameter as ExCommandParameter).Parameter as string;
            EventDispatcher.FireEvent(null, CoreEventKeys.WiboUpdate, new CommonEventArgs(BaseEventKeys.Protocol, requst));
        }

        /// <summary>
        /// An empty nick name returns without a request. The request goes through
        /// ApplicationService.GetRequstBase and is also the event sender, so UpdataUserNickComplete
        /// can read nick_name back from it once the server accepts.
        /// </summary>
        private void UpdataNick(object parameter)
        {
            var nick = (parameter as ExCommandParameter).Parameter as string;
            if (string.IsNullOrEmpty(nick))
            {
                return;
            }
            var requst = new UserProtocol.UpdataNickRequst { nick_name = nick };
            ApplicationService.GetRequstBase(requst);
            EventDispatcher.FireEvent(requst, CoreEventKeys.UpdataUserNick, new CommonEventArgs(BaseEventKeys.Protocol, requst));
        }

        /// <summary>
        /// The request carries nothing beyond what GetRequstBase applies; the reply is handled in
        /// UserQuestionComplete.
        /// </summary>
        private void GetUserQuestion(object parameter)
        {
            var requst = new UserProtocol.UserQuestionRequst();
            ApplicationService.GetRequstBase(requst);
            EventDispatcher.FireEvent(CoreEventKeys.UserQuestion, new CommonEventArgs(BaseEventKeys.Protocol, requst));
        }

        /// <summary>
        /// Handles the Login reply in three outcomes. Null arguments or any NetErr text shows the
        /// network tip and stops. A missing response or a non-empty error shows that error or the
        /// network tip, navigates to the login page only while ApplicationFristStart is false, then
        /// sets the flag true, so later failures only show the tip. On success the response becomes
        /// the shared UserInfo, the user folder is prepared and the app navigates to the main page
        /// before LoginSucced fires.
        /// </summary>
        private void LoginComplete(object sender, CommonEventArgs e)
        {
            // Closes the loading popup opened by Login or RegisterComplete before any tip appears.
            PopupUtil.Instance.Stop();

            if (e == null || !string.IsNullOrEmpty(e.Get<string>(CoreConfig.NetErr)))
            {
                PopupUtil.Instance.ShowTip(CoreConfig.NETWORKERROR, 0.9, 3000);
                return;
            }
            var result = e.Get<UserProtocol.LoginResponse>(BaseEventKeys.Protocol);
            if (result == null || !string.IsNullOrEmpty(result.error))
            {
                PopupUtil.Instance.ShowTip(result != null ? result.error : CoreConfig.NETWORKERROR, 0.9, 3000);
                if (!ApplicationDatas.Current.ApplicationFristStart)
                {
                    ProjectBase.Event.EventDispatcher.NavigationEvent(null, new CommonEventArgs(BaseEventKeys.NavigateKey, NavigaitonEventKeys.Login));
                }
                ApplicationDatas.Current.ApplicationFristStart = true;
                return;
            }
            ApplicationDatas.Current.UserInfo = result;
            ApplicationService.SetUserUrl(result);

            // UserName is non-empty here when the login started from this view model's fields. The
            // trimmed name then becomes CurrentUserName, both values are saved through
            // IsolatedStorageHelper, and the inputs are set to null. When it is empty, the
            // CurrentUserName already held in ApplicationDatas is used unchanged.
            if (!string.IsNullOrEmpty(UserName))
            {
                ApplicationDatas.Current.CurrentUserName = UserName.Trim();
                IsolatedStorageHelper.Save(ApplicationConfig.CurrentUserName, UserName.Trim());
                IsolatedStorageHelper.Save(ApplicationConfig.CurrentPassword,Password);
                IsolatedStorageHelper.Save();
                UserName = null;
                Password = null;
            }

            // UserDataInit only queues its folder work, so the navigation and LoginSucced below
            // may happen before LoginInit fires.
            UserDataInit(ApplicationDatas.Current.CurrentUserName, result);
            ApplicationDatas.Current.ApplicationFristStart = true;
            EventDispatcher.NavigationEvent(null, new CommonEventArgs(BaseEventKeys.NavigateKey, NavigaitonEventKeys.MainPage));
            EventDispatcher.FireEvent(null, CoreEventKeys.LoginSucced, null);
        }

        /// <summary>
        /// After a successful registration it fires Login at once with the same trimmed name and
        /// unhashed password, so the flow continues into LoginComplete without the user pressing
        /// login; UserName and Password must still hold the registered values here. A failed
        /// response is reported by ProtocolUtil and stops.
        /// </summary>
        private void RegisterComplete(object sender, CommonEventArgs e)
        {
            PopupUtil.Instance.Stop();
            var result = e.Get<UserProtocol.RegisterResponse>(BaseEventKeys.Protocol);
            if (!ProtocolUtil.CheckResponseAndShowErr(result))
            {
                return;
            }
            CommonEventArgs args = new CommonEventArgs();
            args.Add(CoreConfig.UserName, UserName.Trim());
            args.Add(CoreConfig.Password, Password);
            EventDispatcher.FireEvent(null, CoreEventKeys.Login, args);
            Disposing = true;
            PopupUtil.Instance.ShowMessageLoading(StringResource.RegisterSucces);
        }

        /// <summary>
        /// Shared by the mobile and mail code replies; it reads only the common ResponseBase, so
        /// either response type fits. On success it shows a tip and changes no state.
        /// </summary>
        private void ValiCodeComplete(object sender, CommonEventArgs e)
        {
            PopupUtil.Instance.Stop();
            if (!ProtocolUtil.CheckResponseAndShowErr(e.Get<ResponseBase>(BaseEventKeys.Protocol)))
            {
                return;
            }
            PopupUtil.Instance.ShowTip(StringResource.ValiCodeSend, 0.9, 3000);
        }

        /// <summary>
        /// Copies five fields onto the existing UserInfo object, then assigns it back, which runs
        /// the ApplicationDatas.Current.UserInfo setter again with the same object. A failed
        /// response or missing data leaves UserInfo unchanged.
        /// </summary>
        private void UserInfo(object sender, CommonEventArgs e)
        {
            var response = e.Get<UserProtocol.UserInfoResponse>(BaseEventKeys.Protocol);
            if (!ProtocolUtil.CheckResponseAndShowErr(response) || response.data == null)
            {
                return;
            }
            var info = ApplicationDatas.Current.UserInfo;
            info.user_id = response.data.user_id;
            info.user_name = response.data.user_name;
            info.email = response.data.email;
            info.mobile = response.data.mobile;
            info.face = response.data.face;
            ApplicationDatas.Current.UserInfo = info;
        }

        /// <summary>
        /// Stores the whole space block from the reply on UserInfo and reassigns UserInfo the same
        /// way as the profile handler above.
        /// </summary>
        private void UserSpace(object sender, CommonEventArgs e)
        {
            var response = e.Get<UserProtocol.SpaceResponse>(BaseEventKeys.Protocol);
            if (!ProtocolUtil.CheckResponseAndShowErr(response) || response.data == null)
            {
                return;
            }
            var info = ApplicationDatas.Current.UserInfo;
            info.sapce = response.data;
            ApplicationDatas.Current.UserInfo = info;
        }

        /// <summary>
        /// Only reports an error if there is one; a successful reply changes no state.
        /// </summary>
        private void UserTakespc(object sender, CommonEventArgs e)
        {
            ProtocolUtil.CheckResponseAndShowErr(e.Get<UserProtocol.TakespcResponse>(BaseEventKeys.Protocol));
        }

        /// <summary>
        /// Shows the send-success tip only when ProtocolUtil accepts the response.
        /// </summary>
        private void Weibo(object sender, CommonEventArgs e)
        {
            if (!ProtocolUtil.CheckResponseAndShowErr(e.Get<UserProtocol.WeiboResponse>(BaseEventKeys.Protocol)))
            {
                return;
            }
            PopupUtil.Instance.ShowTip(StringResource.SendSucces, 0.9, 3000);
        }

        private void UpdataWeibo(object sender, CommonEventArgs e)
        {
            if (!ProtocolUtil.CheckResponseAndShowErr(e.Get<UserProtocol.UpdataWeiboResponse>(BaseEventKeys.Protocol)))
            {
                return;
            }
            PopupUtil.Instance.ShowTip(StringResource.SendSucces, 0.9, 3000);
        }

        /// <summary>
        /// Runs on SkyDriveEvent.ClearUserNameOrPwd and clears all three inputs through their
        /// properties, so bound fields update; they become empty strings, not null.
        /// </summary>
        private void ClearUserNameOrPwd(object sender, CommonEventArgs e)
        {
            UserName = "";
            Password = "";
            ValiCode = "";
        }

        /// <summary>
        /// Stops a second full-list request while one is pending. It is set when the FriendList
        /// event fires a fetch and cleared as soon as any friend-list reply arrives, search replies
        /// and failed replies included.
        /// </summary>
        bool frienddispose = false;

        /// <summary>
        /// Fetches only when the shared list is empty and no fetch is outstanding; a non-empty list
        /// is never refreshed by this event.
        /// </summary>
        private void GetFriendList(object sender, CommonEventArgs e)
        {
            if (ApplicationDatas.Current.FriendList.Count == 0 && !frienddispose)
            {
                frienddispose = true;
                GetFriendList(null);
            }
        }
        
        /// <summary>
        /// The sender tells the two request kinds apart: a FriendListRequst sender means a search
        /// reply, and anything else means the full list. An empty search result sets SearchFriends
        /// to null rather than to an empty collection, while an empty full list is stored as it is.
        /// </summary>
        private void FriendListComplete(object sender, CommonEventArgs e)
        {
            // Cleared before the error check, so a failed reply also allows the next FriendList
            // event to fetch again.
            frienddispose = false;
            var response = e.Get<UserProtocol.FriendListResponse>(BaseEventKeys.Protocol);
            if (!ProtocolUtil.CheckResponseAndShowErr(response) || response.data == null)
            {
                return;
            }
            var requst = sender as UserProtocol.FriendListRequst;
            if (requst==null)
            {
                FriendList = response.data;
            }else{
                if (response.data.Count == 0)
                {
                    SearchFriends = null;
                }else{
                    SearchFriends = response.data;
                }
            }
        }

        /// <summary>
        /// On success the nick name is read from the request passed as sender and written onto
        /// UserInfo.user_name directly, so no UserInfo setter runs; a fixed tip follows.
        /// </summary>
        private void UpdataUserNickComplete(object sender, CommonEventArgs e)
        {
            var response = e.Get<UserProtocol.UpdataNickResponse>(BaseEventKeys.Protocol);
            if (!ProtocolUtil.CheckResponseAndShowErr(response))
            {
                return;
            }
            ApplicationDatas.Current.UserInfo.user_name = (sender as UserProtocol.UpdataNickRequst).nick_name;
            PopupUtil.Instance.ShowTip("修改昵称成功", 0.9, 3000);
        }

        /// <summary>
        /// On success the passwd field of the request passed as sender replaces the CurrentPassword
        /// value that LoginComplete saved, and the store is saved again.
        /// </summary>
        private void UpdataUserPasswordComplete(object sender, CommonEventArgs e)
        {
            var response = e.Get<UserProtocol.UpdataPasswordResponse>(BaseEventKeys.Protocol);
            if (!ProtocolUtil.CheckResponseAndShowErr(response))
            {
                return;
            }
            IsolatedStorageHelper.Save(ApplicationConfig.CurrentPassword, (sender as UserProtocol.UpdataPasswordRequst).passwd);
            IsolatedStorageHelper.Save();
            PopupUtil.Instance.ShowTip(StringResource.UpdataPwdSucces, 0.9, 3000);
        }

        /// <summary>
        /// 获取秘保问题完成
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UserQuestionComplete(object sender, CommonEventArgs e)
        {
            // A failed response or missing data changes nothing.
            var response = e.Get<UserProtocol.UserQuestionResponse>(BaseEventKeys.Protocol);
            if (!ProtocolUtil.CheckResponseAndShowErr(response) || response.data==null)
            {
                return;
            }
            // The question text goes through UserQuestion so its binding updates. The key is kept
            // on UserInfo, and UpdataUserPasswordInfo later sends it as the question field.
            UserQuestion = response.data.question;
            ApplicationDatas.Current.UserInfo.user_question_key = response.data.key;
        }

        /// <summary>
        /// Only face_m from the reply is kept, written straight onto the shared UserInfo.
        /// </summary>
        private void UpdataUserFaceComplete(object sender, CommonEventArgs e)
        {
            var response = e.Get<UserProtocol.UpdataFaceResponse>(BaseEventKeys.Protocol);
            if (!ProtocolUtil.CheckResponseAndShowErr(response) || response.data == null)
            {
                return;
            }
            ApplicationDatas.Current.UserInfo.face = response.data.face_m;
        }

        /// <summary>
        /// Reads four strings from the event under the keys sourcePwd, newPwd, answer and
        /// confirmPwd. The new password must be 6 to 20 characters, counted without trimming, and
        /// must equal the confirmation: "abc12" fails on length, and "abcdef" with "abcdeg" fails
        /// on the match. The old password is sent as a SHA-1 hash and the new one as entered; the
        /// question key is the one UserQuestionComplete last stored.
        /// </summary>
        private void UpdataUserPasswordInfo(object sender, CommonEventArgs e)
        {
            if (e == null)
            {
                return;
            }
            var pwd = e.Get<string>("sourcePwd");
            var newpwd = e.Get<string>("newPwd");
            var answer = e.Get<string>("answer");
            var confirmpwd = e.Get<string>("confirmPwd");

            if (newpwd.Length < 6 || newpwd.Length > 20)
            {
                PopupUtil.Instance.ShowTip("密码长度在6-20之间!", 0.9, 3000);
                return;
            }
            if (newpwd != confirmpwd)
            {
                PopupUtil.Instance.ShowTip("两次密码输入不一致!", 0.9, 3000);
                return;
            }

            var requst = new UserProtocol.UpdataPasswordRequst();
            ApplicationService.GetRequstBase(requst);
            requst.question = ApplicationDatas.Current.UserInfo.user_question_key;
            requst.answer = answer;
            requst.old_passwd = UtilTools.GetHashCodeSha1(pwd);
            requst.passwd = newpwd;
            // The request is the sender, so UpdataUserPasswordComplete can take the new passwd
            // from it.
            EventDispatcher.FireEvent(requst, CoreEventKeys.UpdataUserPassword, new CommonEventArgs(BaseEventKeys.Protocol, requst));
        }
        #region event
        /// <summary>
        /// Registers the reply handlers, including both verification-code keys routed to
        /// ValiCodeComplete, plus the three SkyDriveEvent triggers for clearing inputs, loading
        /// friends and changing the password. The constructor already calls it.
        /// </summary>
        public void StartEventAccept()
        {
            EventDispatcher.RegisterHandler(CoreEventKeys.LoginComplete, LoginComplete);
            EventDispatcher.RegisterHandler(CoreEventKeys.RegisterComplete, RegisterComplete);
            EventDispatcher.RegisterHandler(CoreEventKeys.UserInfoComplete, UserInfo);
            EventDispatcher.RegisterHandler(CoreEventKeys.UserSpaceComplete,UserSpace);
            EventDispatcher.RegisterHandler(CoreEventKeys.UserTakespcComplete,UserTakespc);
            EventDispatcher.RegisterHandler(CoreEventKeys.WiboComplete,Weibo);
            EventDispatcher.RegisterHandler(CoreEventKeys.WiboUpdateComplete, UpdataWeibo);
            EventDispatcher.RegisterHandler(SkyDriveEvent.ClearUserNameOrPwd, ClearUserNameOrPwd);
            EventDispatcher.RegisterHandler(SkyDriveEvent.FriendList, GetFriendList);
            EventDispatcher.RegisterHandler(CoreEventKeys.GetFriendListComplete, FriendListComplete);
            EventDispatcher.RegisterHandler(CoreEventKeys.UpdataUserNickComplete, UpdataUserNickComplete);
            EventDispatcher.RegisterHandler(CoreEventKeys.UpdataUserPasswordComplete, UpdataUserPasswordComplete);
            EventDispatcher.RegisterHandler(CoreEventKeys.UserQuestionComplete, UserQuestionComplete);
            EventDispatcher.RegisterHandler(CoreEventKeys.UpdataUserFaceComplete, UpdataUserFaceComplete);
            EventDispatcher.RegisterHandler(SkyDriveEvent.UpdataUserPasswordInfo, UpdataUserPasswordInfo);
            EventDispatcher.RegisterHandler(CoreEventKeys.MobileValicodeComplete, ValiCodeComplete);
            EventDispatcher.RegisterHandler(CoreEventKeys.MailValicodeComplete, ValiCodeComplete);
        }

        /// <summary>
        /// Mirrors StartEventAccept key for key with the same handler methods; keep the two lists
        /// in step when a handler is added or removed.
        /// </summary>
        public void StopEventAccept()
        {
            EventDispatcher.UnRegisterHandler(CoreEventKeys.LoginComplete, LoginComplete);
            EventDispatcher.UnRegisterHandler(CoreEventKeys.RegisterComplete, RegisterComplete);
            EventDispatcher.UnRegisterHandler(CoreEventKeys.UserInfoComplete, UserInfo);
            EventDispatcher.UnRegisterHandler(CoreEventKeys.UserSpaceComplete, UserSpace);
            EventDispatcher.UnRegisterHandler(CoreEventKeys.UserTakespcComplete, UserTakespc);
            EventDispatcher.UnRegisterHandler(CoreEventKeys.WiboComplete, Weibo);
            EventDispatcher.UnRegisterHandler(CoreEventKeys.WiboUpdateComplete, UpdataWeibo);
            EventDispatcher.UnRegisterHandler(SkyDriveEvent.ClearUserNameOrPwd, ClearUserNameOrPwd);
            EventDispatcher.UnRegisterHandler(SkyDriveEvent.FriendList, GetFriendList);
            EventDispatcher.UnRegisterHandler(CoreEventKeys.GetFriendListComplete, FriendListComplete);
            EventDispatcher.UnRegisterHandler(CoreEventKeys.UpdataUserNickComplete, UpdataUserNickComplete);
            EventDispatcher.UnRegisterHandler(CoreEventKeys.UpdataUserPasswordComplete, UpdataUserPasswordComplete);
            EventDispatcher.UnRegisterHandler(CoreEventKeys.UserQuestionComplete, UserQuestionComplete);
            EventDispatcher.UnRegisterHandler(CoreEventKeys.UpdataUserFaceComplete, UpdataUserFaceComplete);
            EventDispatcher.UnRegisterHandler(SkyDriveEvent.UpdataUserPasswordInfo, UpdataUserPasswordInfo);
            EventDispatcher.UnRegisterHandler(CoreEventKeys.MobileValicodeComplete, ValiCodeComplete);
            EventDispatcher.UnRegisterHandler(CoreEventKeys.MailValicodeComplete, ValiCodeComplete);
        }
        #endregion

        /// <summary>
        /// Has the (string, object) shape of an autocomplete item filter; both arguments are
        /// ignored and every item passes.
        /// </summary>
        public bool AutoCompleteFilterPredicate(string search, object item)
        {
        	// Disable the inbuilt search as you might get strange results
         	return true;
        }

    }
}
