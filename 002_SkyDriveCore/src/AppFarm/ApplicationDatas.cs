/*
 * Keeps one process-wide set of per-user data: the drive and sync-box folder trees, settings,
 * login info, and the message, friend, note and share lists, plus the download lists inherited
 * from ProjectDatas. Most properties build an empty default on first read and raise
 * PropertyChanged when they are replaced, so bindings refresh on assignment. Tombstone writes each
 * piece to a file under a folder named after the current user, and Restore or RestoreFromUserName
 * read them back, queuing most updates to the UI thread. Assigning Current also publishes the
 * instance as ProjectDatas.Current and re-announces its properties, and ClearAllData resets
 * everything for a new user.
 */
using System.Collections.Generic;
using ProjectCore.ProjectData;
using SkyDriveCore.Manage;
using System.IO;
using System.Windows.Threading;
using ProjectBase.Util;
using ProjectCore.Event;
using ProjectCore.Model;
using ProjectCore.Controller;
using ProjectCore.Util;
using System.Collections.ObjectModel;
using System.Reflection;
using ProjectCore.Protocol.UserProtocol;
using ProjectCore.Protocol.SkyDriveProtocol;
using ProjectCore.Protocol.SkyDriveProtocol.File;
using ProjectBase.extension;

namespace SkyDriveCore.AppFarm
{
    public class ApplicationDatas : ProjectDatas
    {
        public bool ShowPicFile = false;
        /// <summary>
        /// Unlike the lists below it has no lazy default, so it stays null until Restore or
        /// RestoreFromUserName assigns it, and ClearAllData sets it back to null.
        /// </summary>
        public ObservableCollection<DownLoadItem> DeleteItems; //要删除的列表 
        public ObservableCollection<SdFileInfo> RecycleBinList = new ObservableCollection<SdFileInfo>(); //回收站列表
        public bool ApplicationFristStart; //应用是否应上一次异常退出  用于显示登录页面

        private static ApplicationDatas _current;
        /// <summary>
        /// A read never returns null because the getter creates an instance on demand. The setter
        /// also stores the instance as ProjectDatas.Current, so code typed against the base class
        /// sees the same object, and then calls UpdataUi so bindings pick up the new values.
        /// </summary>
        public static ApplicationDatas Current
        {
            get
            {
                if (_current == null)
                    _current = new ApplicationDatas();
                return _current;
            }

            set
            {
                _current = value;
                ProjectDatas.Current = _current;
                _current.UpdataUi();
            }
        }

        /// <summary>
        /// Runs once before the type is first used: the getter supplies an instance and passing it
        /// back through the setter links it to ProjectDatas.Current and triggers UpdataUi.
        /// </summary>
        static ApplicationDatas()
        {
            Current = Current ?? new ApplicationDatas();
        }

        public ApplicationDatas()
        {
        }


        private SettingManage _setting;
        /// <summary>
        /// Reads never see null: after ClearAllData or Restore store null here, the next read
        /// builds a fresh SettingManage.
        /// </summary>
        public SettingManage Setting
        {
            get
            {
                if (_setting == null)
                    _setting = new SettingManage();
                return _setting;
            }
            set
            {
                _setting = value;
                RaisePropertyChanged("Setting");
            }
        }

        private string _currentUserName;
        /// <summary>
        /// Serves as the folder name for every tombstone path, and an empty value makes Tombstone
        /// write nothing. ClearAllData sets it to the empty string rather than null.
        /// </summary>
        public string CurrentUserName
        {
            get
            {
                return _currentUserName;
            }
            set
            {
                _currentUserName = value;
                RaisePropertyChanged("CurrentUserName");
            }
        }
        FloderInfo _rootfloder = null;
        /// <summary>
        /// A null backing field is rebuilt as the root entry with Id "0" and TypeId "1". If Restore
        /// stores null here, the InitChildParent call that follows it reads this fresh root
        /// instead.
        /// </summary>
        public FloderInfo RootFloder
        {
            get
            {
                if (_rootfloder == null)
                {
                    _rootfloder = new FloderInfo();
                    _rootfloder.Id = "0";
                    _rootfloder.TypeId = "1";
                    _rootfloder.Name = "我的网盘";
                }
                return _rootfloder;
            }

            set
            {
                _rootfloder = value;
                RaisePropertyChanged("RootFloder");
            }
        }

        private LoginResponse _userinfo;
        /// <summary>
        /// Lazy like the others, so after a reset, code reading UserInfo gets an empty
        /// LoginResponse instead of null.
        /// </summary>
        public LoginResponse UserInfo
        {
            get
            {
                if (_userinfo == null)
                {
                    _userinfo = new LoginResponse();
                }
                return _userinfo;
            }
            set
            {
                _userinfo = value;
                RaisePropertyChanged("UserInfo");
            }
        }
        #region SyncBox数据
        private SyncFileInfo _syncroot = null;
        /// <summary>
        /// Same lazy-root rule as RootFloder, so Restore's InitChildParent call on SyncRoot always
        /// has a node to work on.
        /// </summary>
        public SyncFileInfo SyncRoot
        {
            get
            {
                if (_syncroot == null)
                {
                    _syncroot = new SyncFileInfo() { Name = "/", Id = "0" };
                }
                return _syncroot;
            }
            set
            {
                _syncroot = value;
                RaisePropertyChanged("SyncRoot");
            }
        }
        #endregion

        #region 消息
        private ObservableCollection<MsgBase> _msgList;
        /// <summary>
        /// The setter swaps the whole collection, but Restore clears and refills the existing one,
        /// so views bound to that instance keep working.
        /// </summary>
        public ObservableCollection<MsgBase> MsgList
        {
            get
            {
                if (_msgList == null)
                {
                    _msgList = new ObservableCollection<MsgBase>();
                }
                return _msgList;
            }
            set
            {
                _msgList = value;
                RaisePropertyChanged("MsgList");
            }
        }
        #endregion
        #region 好友
        private ObservableCollection<FriendInfo> _friendList;
        /// <summary>
        /// Restore replaces this collection outright instead of refilling it, so the change notice
        /// from the setter is what makes views rebind.
        /// </summary>
        public ObservableCollection<FriendInfo> FriendList
        {
            get
            {
                if (_friendList == null)
                {
                    _friendList = new ObservableCollection<FriendInfo>();
                }
                return _friendList;
            }
            set
            {
                _friendList = value;
                RaisePropertyChanged("FriendList");
            }
        }

        #endregion
        #region 便签
        //便签显示列表
        private ObservableCollection<NoteInfo> _noteList;
        public ObservableCollection<NoteInfo> NoteList
        {
            get
            {
                if (_noteList == null)
                {
                    _noteList = new ObservableCollection<NoteInfo>();
                }
                return _noteList;
            }
            set
            {
                _noteList = value;
                RaisePropertyChanged("NoteList");
            }
        }
        #endregion

        #region 分享
        //分享显示列表
        private ObservableCollection<CircleInfo> _circleList;
        public ObservableCollection<CircleInfo> CircleList
        {
            get
            {
                if (_circleList == null)
                {
                    _circleList = new ObservableCollection<CircleInfo>();
                }
                return _circleList;
            }
            set
            {
                _circleList = value;
                RaisePropertyChanged("CircleList");
            }
        }
        #endregion
        #region 保存 以及恢复
        /// <summary>
        /// Saves the data of Current; the overload takes any instance.
        /// </summary>
        public static void Tombstone()
        {
            Tombstone(Current);
        }

        /// <summary>
        /// Each part goes to the user's folder combined with a file name from ApplicationConfig, so
        /// a user "u1" gives paths such as u1 plus the SetingList name. Reading through the lazy
        /// getters means unset parts are written as their empty defaults. Without a user name
        /// nothing is written, because there is no folder to put the files in.
        /// </summary>
        public static void Tombstone(ApplicationDatas Datas)
        {
            if (string.IsNullOrEmpty(Datas.CurrentUserName))
                return;
            TombstoneUtil.Tombstone(Datas.Setting, Path.Combine(Datas.CurrentUserName, ApplicationConfig.SetingList));
            TombstoneUtil.Tombstone(Datas.MsgList, Path.Combine(Datas.CurrentUserName, ApplicationConfig.UserMessage));
            TombstoneUtil.Tombstone(Datas.SyncRoot, Path.Combine(Datas.CurrentUserName, ApplicationConfig.SyncBoxList));
            TombstoneUtil.Tombstone(Datas.UserInfo, Path.Combine(Datas.CurrentUserName, ApplicationConfig.UserInfoFileName));
            TombstoneUtil.Tombstone(Datas.NoteList, Path.Combine(Datas.CurrentUserName, ApplicationConfig.UserNote));
            TombstoneUtil.Tombstone(Datas.FriendList, Path.Combine(Datas.CurrentUserName, ApplicationConfig.UserFriendList));
            TombstoneUtil.Tombstone(Datas.CircleList, Path.Combine(Datas.CurrentUserName, ApplicationConfig.CircleList));
            TombstoneUtil.Tombstone(Datas.RootFloder, Path.Combine(Datas.CurrentUserName, ApplicationConfig.SkyDriveList));
            TombstoneUtil.Tombstone(Datas.DeleteItems, Path.Combine(Datas.CurrentUserName, ApplicationConfig.DeletedItem));
            TombstoneUtil.Tombstone(Datas.DownLoadData, Path.Combine(Datas.CurrentUserName, ApplicationConfig.DownloadingList));
            TombstoneUtil.Tombstone(Datas.DownLoadComplete, Path.Combine(Datas.CurrentUserName, ApplicationConfig.DownloadCompleteList));
        }

        /// <summary>
        /// Takes the user name from isolated storage, not from CurrentUserName, and changes nothing
        /// when no name is stored. Every file is read on the calling thread, and only the changes
        /// to bound objects are queued to the UI thread.
        /// </summary>
        public static void Restore()
        {
            var name = IsolatedStorageHelper.Get<string>(ApplicationConfig.CurrentUserName);
            if (string.IsNullOrEmpty(name))
                return;

            var down = TombstoneUtil.Restore<ObservableCollection<DownLoadItem>>(Path.Combine(name, ApplicationConfig.DownloadingList));
            AppUtil.ExecuteOnUI(() =>
            {
                // Refilled in place, and Initialize runs afterwards in the same UI callback, so it
                // runs against the restored list.
                ApplicationDatas.Current.DownLoadData.Clear();
                ApplicationDatas.Current.DownLoadData.AddRange(down);
                ProjectCore.Controller.DownLoadManage.Current.Initialize();
            });

            var downc = TombstoneUtil.Restore<ObservableCollection<DownLoadItem>>(Path.Combine(name, ApplicationConfig.DownloadCompleteList));
            AppUtil.ExecuteOnUI(() =>
            {
                ApplicationDatas.Current.DownLoadComplete.Clear();
                ApplicationDatas.Current.DownLoadComplete.AddRange(downc);
            });

            var deldown = TombstoneUtil.Restore<ObservableCollection<DownLoadItem>>(Path.Combine(name, ApplicationConfig.DeletedItem));
            // Assigned straight from the calling thread; a plain field raises no change notice.
            Current.DeleteItems = deldown;

            var skyDrive = TombstoneUtil.Restore<FloderInfo>(Path.Combine(name, ApplicationConfig.SkyDriveList));
            AppUtil.ExecuteOnUI(() =>
            {
                ApplicationDatas.Current.RootFloder = skyDrive;
                Current.RootFloder.InitChildParent();
            });
            var syncbox = TombstoneUtil.Restore<SyncFileInfo>(Path.Combine(name, ApplicationConfig.SyncBoxList));
            AppUtil.ExecuteOnUI(() =>
            {
                ApplicationDatas.Current.SyncRoot = syncbox;
                Current.SyncRoot.InitChildParent();
            });
            var seting = TombstoneUtil.Restore<SettingManage>(Path.Combine(name, ApplicationConfig.SetingList));
            // Set from the calling thread, so the Setting change notice is raised here and not on
            // the UI thread.
            Current.Setting = seting;


            var userinfo = TombstoneUtil.Restore<LoginResponse>(Path.Combine(name, ApplicationConfig.UserInfoFileName));
            AppUtil.ExecuteOnUI(() =>
            {
                ApplicationDatas.Current.UserInfo = userinfo;
            });

            var friend = TombstoneUtil.Restore<ObservableCollection<FriendInfo>>(Path.Combine(name, ApplicationConfig.UserFriendList));
            AppUtil.ExecuteOnUI(() =>
            {
                ApplicationDatas.Current.FriendList = friend;
            });
            var circ = TombstoneUtil.Restore<ObservableCollection<CircleInfo>>(Path.Combine(name, ApplicationConfig.CircleList));
            AppUtil.ExecuteOnUI(() =>
            {
                ApplicationDatas.Current.CircleList = circ;
            });

            var msg = TombstoneUtil.Restore<ObservableCollection<MsgBase>>(Path.Combine(name, ApplicationConfig.UserMessage));
            AppUtil.ExecuteOnUI(() =>
            {
                // Cleared and refilled rather than replaced, unlike FriendList and CircleList
                // above.
                ApplicationDatas.Current.MsgList.Clear();
                ApplicationDatas.Current.MsgList.AddRange(msg);
            });
            var note = TombstoneUtil.Restore<ObservableCollection<NoteInfo>>(Path.Combine(name, ApplicationConfig.UserNote));
            AppUtil.ExecuteOnUI(() =>
            {
                ApplicationDatas.Current.NoteList.Clear();
                ApplicationDatas.Current.NoteList.AddRange(note);
            });
        }

        /// <summary>
        /// A lighter restore for a given user that reads only the settings and the three download
        /// lists. The folder trees, user info and the message, friend, note and share lists stay as
        /// they are.
        /// </summary>
        public static void RestoreFromUserName(string user)
        {
            if (string.IsNullOrEmpty(user))
                return;

            var seting = TombstoneUtil.Restore<SettingManage>(Path.Combine(user, ApplicationConfig.SetingList));
            Current.Setting = seting;

            var down = TombstoneUtil.Restore<ObservableCollection<DownLoadItem>>(Path.Combine(user, ApplicationConfig.DownloadingList));
            AppUtil.ExecuteOnUI(() =>
            {
                ApplicationDatas.Current.DownLoadData.Clear();
                ApplicationDatas.Current.DownLoadData.AddRange(down);
                ProjectCore.Controller.DownLoadManage.Current.Initialize();
            });

            var downc = TombstoneUtil.Restore<ObservableCollection<DownLoadItem>>(Path.Combine(user, ApplicationConfig.DownloadCompleteList));
            AppUtil.ExecuteOnUI(() =>
            {
                ApplicationDatas.Current.DownLoadComplete.Clear();
                ApplicationDatas.Current.DownLoadComplete.AddRange(downc);
            });

            var deldown = TombstoneUtil.Restore<ObservableCollection<DownLoadItem>>(Path.Combine(user, ApplicationConfig.DeletedItem));
            Current.DeleteItems = deldown;
        }
        #endregion

        /// <summary>
        /// Static entry point that resets Current.
        /// </summary>
        public static void InitDatas()
        {
            Current.ClearAllData();
        }

        /// <summary>
        /// The whole reset is queued to the UI thread as one callback. Lazy properties come back as
        /// empty defaults on their next read, DeleteItems stays null, and the three ProjectDatas
        /// lists are cleared in place, not replaced.
        /// </summary>
        public void ClearAllData()
        {
            AppUtil.ExecuteOnUI(() =>
            {
                DeleteItems = null;
                CircleList = null;
                CurrentUserName = "";
                RootFloder = null;
                SyncRoot = null;
                UserInfo = null;
                Setting = null;
                MsgList = null;
                NoteList = null;
                FriendList = null;
                DownLoadData.Clear();
                DownLoadComplete.Clear();
                UpLoadData.Clear();
            });
        }

        /// <summary>
        /// Uses reflection to raise PropertyChanged for each public property, including inherited
        /// ones, whose value is not null. Reading a property runs its getter, so lazy properties
        /// create their defaults here and are then announced.
        /// </summary>
        public void UpdataUi()
        {
            AppUtil.ExecuteOnUI(() =>
            {

                var infos = typeof(ApplicationDatas).GetProperties();
                if (infos == null && infos.Length <= 0)
                    return;
                foreach (PropertyInfo property in infos)
                {
                    object obj = property.GetValue(this, null);
                    if (obj != null)
                        RaisePropertyChanged(property.Name);
                }
            });
        }
    }

}
