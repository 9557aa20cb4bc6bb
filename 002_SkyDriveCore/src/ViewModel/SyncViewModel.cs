/*
 * Drives browsing of the sync-box folder tree: SyncData holds the folder on screen, and UI
 * commands become protocol requests fired through EventDispatcher. Results come back as dispatcher
 * events that the handlers registered in StartEventAccept consume: list pages complete, downloads
 * finish or are deleted, and login, logout and refresh requests arrive. Paging relies on the
 * disposing flag. NewData sets it after firing a page request, and ListComplete clears it and
 * closes the loading popup. Tap moves SyncData down into a folder and GoBack moves it up through
 * ParentFloder, leaving for the main page at the root.
 */
using System;
using System.Linq;
using System.Net.Browser;
using System.Text;
using System.Windows;
using ProjectBase.Event;
using ProjectBase.Util;
using ProjectCore.Event;
using ProjectCore.Model;
using ProjectCore.Protocol;
using ProjectCore.Protocol.Sync;
using ProjectCore.Util;
using SkyDriveCore.AppFarm;
using SkyDriveCore.Event;
using ProjectCore.mvvm;
using ProjectCore.Config;

namespace SkyDriveCore.ViewModel
{
    public class SyncViewModel : BaseNotify
    {
        /// <summary>
        /// 开通
        /// </summary>
        public bool IsActivate
        {
            // There is no backing field, so bindings see a changed setting only when
            // RaisePropertyChanged("IsActivate") runs, as in RefreshUI and ListComplete.
            get { return ApplicationDatas.Current.Setting.IsActivatedSyncBox; }

        }

        /// <summary>
        /// True from the moment NewData fires a page request until the next SyncFileListComplete
        /// event. While it is true, NewData skips its all-loaded check, and ListComplete uses it to
        /// know the popup must be stopped.
        /// </summary>
        private bool disposing;

        private SyncFileInfo _syncdata = null;
        public SyncFileInfo SyncData
        {
            get
            {
                return _syncdata;
            }
            set
            {

                // The change is raised on every assignment, even of the same folder, so
                // RestoreData re-assigning the root still refreshes the bindings.
                _syncdata = value;
                RaisePropertyChanged("SyncData");
            }
        }


        /// <summary>
        /// Commands are created before handlers are registered. StopEventAccept removes the same
        /// eight handlers that this registers.
        /// </summary>
        public SyncViewModel()
        {

            this.RegisterCommand();
            StartEventAccept();
        }

        #region 命令
        /// <summary>
        /// 得到同步书中根文件夹下的文件列表命令
        /// </summary>
        public ActionCommand<object> GetSyncRootFileList
        {
            get;
            private set;
        }


        /// <summary>
        /// 删除命令
        /// </summary>
        public ActionCommand<object> DeleteFile
        {
            get;
            private set;
        }

        /// <summary>
        /// 下载文件命令
        /// </summary>
        public ActionCommand<object> DownloadFile
        {
            get;
            private set;
        }

        /// <summary>
        /// 点击条目命令
        /// </summary>
        public ActionCommand<object> ItemTap
        {
            get;
            private set;
        }

        /// <summary>
        /// 返回命令
        /// </summary>
        public ActionCommand<object> Back
        {
            get;
            private set;
        }


        /// <summary>
        /// 刷新命令
        /// </summary>
        public ActionCommand<object> Refresh
        {
            get;
            private set;
        }

        /// <summary>
        /// 新数据命令
        /// </summary>
        public ActionCommand<object> AddNewData
        {
            get;
            private set;
        }

        /// <summary>
        /// 界面返回命令
        /// </summary>
        public ActionCommand<object> ViewBack
        {
            get;
            private set;
        }

        #endregion

        /// <summary>
        /// Each command passes its parameter straight through. Delete, Download and Tap expect an
        /// ExCommandParameter whose Parameter is a SyncFileInfo.
        /// </summary>
        public void RegisterCommand()
        {

            DeleteFile = new ActionCommand<object>((p) => { Delete(p); });


            DownloadFile = new ActionCommand<object>((p) => { Download(p); });


            ItemTap = new ActionCommand<object>((p) => { Tap(p); });


            Back = new ActionCommand<object>((p) => { GoBack(p); });

            ViewBack = new ActionCommand<object>((p) => { ViewGoBack(p); });

            Refresh = new ActionCommand<object>((p) => { RefreshNow(p); });

            AddNewData = new ActionCommand<object>((p) => { NewData(p); });

        }
        public void Init(object sender, ProjectBase.Event.CommonEventArgs e)
        {

            // Points the view at the sync tree root held in ApplicationDatas without requesting
            // any data.
            SyncData = ApplicationDatas.Current.SyncRoot;
        }



        /// <summary>
        /// Handles RefreshSyncNewData by asking for the next page of the folder currently shown.
        /// </summary>
        public void RefreshNewData(object sender, ProjectBase.Event.CommonEventArgs e)
        {

            NewData(null);
        }

        /// <summary>
        /// Handles RefreshSyncBoxData by reloading the current folder from its first item.
        /// </summary>
        public void RefreshData(object sender, ProjectBase.Event.CommonEventArgs e)
        {
            RefreshNow(null);

        }

        public void RefreshUI(object sender, ProjectBase.Event.CommonEventArgs e)
        {

            RaisePropertyChanged("IsActivate");
        }

        /// <summary>
        /// Runs on both LoginInit and ClearUser. It drops whatever subfolder was open, returns to
        /// the root object now in ApplicationDatas and re-notifies IsActivate.
        /// </summary>
        public void RestoreData(object sender, ProjectBase.Event.CommonEventArgs e)
        {
            SyncData = ApplicationDatas.Current.SyncRoot;
            this.RefreshUI(null, null);
        }

        /// <summary>
        /// 一页数据取得完成
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void ListComplete(object sender, ProjectBase.Event.CommonEventArgs e)
        {
            // Only NewData sets the flag, so only its popup is stopped here; clearing the flag
            // turns NewData's Total check back on.
            if (disposing)
            {
                disposing = false;
                PopupUtil.Instance.Stop();
            }
            RaisePropertyChanged("IsActivate");
        }

        /// <summary>
        /// 下载完成
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void DownloadComplete(object sender, ProjectBase.Event.CommonEventArgs e)
        {

            if (e == null) return;


            // Only a finished download is handled, and only when its item is present in the event
            // arguments.
            DownLoadItem t = e.Get<DownLoadItem>(CoreConfig.DownloadItem);
            if (t == null || t.Status != DownLoadStaus.Finish) return;

            long a;
            // A numeric Id such as "12345" returns here, while an Id like "a1b2" goes on to the
            // sync-tree lookup.
            bool IsNumber = long.TryParse(t.Id, out a);
            if (IsNumber) return;
            // The Id is copied into a local so the background lambda captures only the string.
            string Id = t.Id;

            //Id不是数字

            AppUtil.BackgroundAsyn(() =>
                                           {
                                               // The lookup runs on a background thread through
                                               // AppUtil.BackgroundAsyn; when GetChild returns
                                               // null, nothing is marked.
                                               SyncFileInfo sf = ApplicationDatas.Current.SyncRoot.GetChild(Id);
                                               if (sf != null)
                                               {
                                                   sf.IsDownload = true;
                                               }
                                           });
        }

        /// <summary>
        /// 下载删除状态
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void DownloadDelete(object sender, ProjectBase.Event.CommonEventArgs e)
        {
            if (e == null) return;

            DownLoadItem t = e.Get<DownLoadItem>(CoreConfig.DownloadItem);
            if (t == null) return;
            long a;
            bool IsNumber = long.TryParse(t.Id, out a);
            // This is the same finished-and-non-numeric rule as in DownloadComplete, so IsDownload
            // is cleared for exactly the items that could have had it set.
            if (t.Status == DownLoadStaus.Finish && !IsNumber)
            {
                string Id = t.Id;
                AppUtil.BackgroundAsyn(() =>
                                               {
                                                   SyncFileInfo sf = ApplicationDatas.Current.SyncRoot.GetChild(Id);
                                                   if (sf != null)
                                                   {
                                                       sf.IsDownload = false;
                                                   }
                                               });
            }
        }


        public void CheckSyncDownloadUrl(object sender, ProjectBase.Event.CommonEventArgs e)
        {

            if (e == null) return;
            string DownloadUrl = e.Get<string>(CoreConfig.DownloadUrl);

            if (string.IsNullOrEmpty(DownloadUrl))
            {
                return;
            }
            // Keeps the URL up to and including the last '=' and appends the current box_token:
            // "a?x=1&token=old" becomes "a?x=1&token=" plus the token. With no '=', LastIndexOf
            // gives -1, s is empty and the result is the token alone.
            string s = DownloadUrl.Substring(0, DownloadUrl.LastIndexOf('=') + 1);
            ProjectBase.Event.EventDispatcher.FireEvent(sender, CoreEventKeys.CheckDownloadUrlComplete, new CommonEventArgs(CoreConfig.DownloadUrl, s + ApplicationDatas.Current.UserInfo.box_token));

        }


        #region 命令行为

        /// <summary>
        /// 删除文件
        /// </summary>
        /// <param name="parameter"></param>
        private void Delete(object parameter)
        {

            // Any parameter that is not an ExCommandParameter makes the cast null, and the
            // .Parameter access then throws.
            SyncFileInfo p = (parameter as ExCommandParameter).Parameter as SyncFileInfo;
            if (p == null) return;
            MessageBoxResult t = MessageBoxResult.Cancel;
            // Type "d" gets the folder prompt; any other type value gets the file prompt.
            if (p.Type == "d")
                t = MessageBox.Show(StringResource.IsDeleteFold, "", MessageBoxButton.OKCancel);
            else
                t = MessageBox.Show(StringResource.IsDeleteFile, "", MessageBoxButton.OKCancel);
            // Only OK sends the request. SyncData is not changed here; the method only fires
            // SyncDelete with p as sender.
            if (t == MessageBoxResult.OK)
            {
                SyncDelRequst ProtocolInfo = new SyncDelRequst();
                ProtocolInfo.token = ApplicationDatas.Current.UserInfo.box_token;
                ProtocolInfo.uid = ApplicationDatas.Current.UserInfo.user_id;
                ProtocolInfo.id = p.Id;
                ProtocolInfo.type = p.Type;
                EventDispatcher.FireEvent(p, CoreEventKeys.SyncDelete,
                                                      new CommonEventArgs(BaseEventKeys.Protocol, ProtocolInfo));

            };
        }

        /// <summary>
        /// 下载文件
        /// </summary>
        /// <param name="parameter"></param>
        private void Download(object parameter)
        {
            SyncFileInfo info = (parameter as ExCommandParameter).Parameter as SyncFileInfo;
            if (info == null) return;
            DownloadInfo ProtocolInfo = new DownloadInfo();
            ProtocolInfo.Id = info.Id;
            // The save path and the buffer path both come from ApplicationService for this item.
            ProtocolInfo.SavePath = ApplicationService.GetFileSavePath(info);
            ProtocolInfo.BuffingPath = ApplicationService.GetBuffingPath(info);
            ProtocolInfo.FileName = info.Name;
            ProtocolInfo.TotalSize = info.Size_L;
            StringBuilder sb = new StringBuilder();
            sb.Append(CoreConfig.BoxCommonUrl + CoreConfig.SyncFileGet);
            // The placeholders are out of order on purpose so the token comes last, after uid and
            // the URL-encoded path. CheckSyncDownloadUrl rewrites everything after the last '=',
            // which here is the token value.
            sb.Append(string.Format("?uid={0}&path={2}&token={1}",
                  ApplicationDatas.Current.UserInfo.user_id, ApplicationDatas.Current.UserInfo.box_token,
                  System.Net.HttpUtility.UrlEncode(info.ParentFloderPath + info.Name)));

            ProtocolInfo.Url = sb.ToString();
            // Fires NewDownload with the item as sender and the filled DownloadInfo as the
            // protocol payload.
            ProjectBase.Event.EventDispatcher.FireEvent(info, CoreEventKeys.NewDownload, new CommonEventArgs(BaseEventKeys.Protocol, ProtocolInfo));
        }

        /// <summary>
        /// 刷新
        /// </summary>
        /// <param name="parameter"></param>
        private void RefreshNow(object parameter)
        {
            PopupUtil.Instance.ShowMessageLoading(StringResource.Refreshing);
            if (SyncData == null) return;
            SyncFileListRequst ProtocolInfo = new SyncFileListRequst();
            ProtocolInfo.token = ApplicationDatas.Current.UserInfo.box_token;
            ProtocolInfo.uid = ApplicationDatas.Current.UserInfo.user_id;
            ProtocolInfo.dir = SyncData.ParentFloderPath + SyncData.Name;
            ProtocolInfo.start = 0;
            // A refresh refetches as many items as are loaded, starting at 0. After pages of 20,
            // 20 and 5, the limit is 45; an empty or null list uses DataLimit, which is 20.
            if (SyncData.Files != null && SyncData.Files.Count != 0)
            {
                ProtocolInfo.limit = SyncData.Files.Count;
             }
            else
            {
                ProtocolInfo.limit = ApplicationConfig.DataLimit;

            }
            // The flag is set before the request is fired, so it is already true when the request
            // is handled.
            SyncData.Refresh = true;
            ProjectBase.Event.EventDispatcher.FireEvent(SyncData, CoreEventKeys.SyncFileList, new CommonEventArgs(BaseEventKeys.Protocol, ProtocolInfo));
        }

        /// <summary>
        /// 返回事件
        /// </summary>
        private void GoBack(object parameter)
        {
            // Walks one level up; at the root, where ParentFloder is null, it navigates to the
            // main page instead.
            if (SyncData.ParentFloder != null)
            {
                SyncData = SyncData.ParentFloder;
            }
            else
            {
                EventDispatcher.NavigationEvent(null, new CommonEventArgs(BaseEventKeys.NavigateKey, NavigaitonEventKeys.MainPage));

            }

        }

        /// <summary>
        /// 得到新数据
        /// </summary>
        /// <param name="parameter"></param>
        public void NewData(object parameter)
        {
            // A folder with no list yet has its first page on the way, so nothing more is asked.
            if (SyncData.Files == null)
                return;
            // With no request in flight, paging stops once the loaded count reaches Total. With
            // Total 45 and 40 loaded, it asks for start 40 and limit 20; with 45 loaded, it
            // returns.
            if (!disposing)
            {
                if (SyncData.Files != null && SyncData.Files.Count >= SyncData.Total)
                    return;

            }
            SyncFileListRequst ProtocolInfo = new SyncFileListRequst();
            ProtocolInfo.token = ApplicationDatas.Current.UserInfo.box_token;
            ProtocolInfo.uid = ApplicationDatas.Current.UserInfo.user_id;
            ProtocolInfo.dir = SyncData.ParentFloderPath + SyncData.Name;
            // The start offset continues from the loaded count, so pages append rather than
            // overlap.
            ProtocolInfo.start = SyncData.Files.Count;
            ProtocolInfo.limit =ApplicationConfig.DataLimit;
            EventDispatcher.FireEvent(SyncData, CoreEventKeys.SyncFileList, new CommonEventArgs(BaseEventKeys.Protocol, ProtocolInfo));
            PopupUtil.Instance.ShowMessageLoading(StringResource.GetDataing);
            // The flag is set after firing, and ListComplete resets it.
            disposing = true;
        }

        private void ViewGoBack(object parameter)
        {
        }

        /// <summary>
        /// 选择行处理
        /// </summary>
        /// <param name="parameter"></param>
        private void Tap(object parameter)
        {
            SyncFileInfo info = (parameter as ExCommandParameter).Parameter as SyncFileInfo;

            if (info == null) return;
            // Type "f" items are files and do nothing on tap; any other type is treated as a
            // folder.
            if (info.Type == "f") return;
            // Only a folder never listed before is requested, as its first page of 20. An existing
            // Files list is reused without a request.
            if (info.Files == null)
            {
                SyncFileListRequst ProtocolInfo = new SyncFileListRequst();
                ProtocolInfo.token = ApplicationDatas.Current.UserInfo.box_token;
                ProtocolInfo.uid = ApplicationDatas.Current.UserInfo.user_id;
                ProtocolInfo.dir = info.ParentFloderPath + info.Name;
                ProtocolInfo.start = 0;
                ProtocolInfo.limit = ApplicationConfig.DataLimit;
                EventDispatcher.FireEvent(info, CoreEventKeys.SyncFileList, new CommonEventArgs(BaseEventKeys.Protocol, ProtocolInfo));
                PopupUtil.Instance.ShowMessageLoading(StringResource.GetDataing);
            }

            // SyncData switches at once, before any requested page arrives.
            SyncData = info;
        }

        #endregion

        public void StartEventAccept()
        {
            ProjectBase.Event.EventDispatcher.RegisterHandler(CoreEventKeys.DownloadComplete, DownloadComplete);
            ProjectBase.Event.EventDispatcher.RegisterHandler(CoreEventKeys.DeleteDownload, DownloadDelete);
            ProjectBase.Event.EventDispatcher.RegisterHandler(SkyDriveEvent.RefreshSyncNewData, RefreshNewData);
            ProjectBase.Event.EventDispatcher.RegisterHandler(CoreEventKeys.SyncFileListComplete, ListComplete);
            // LoginInit and ClearUser share RestoreData, so both reset the view to the current
            // root.
            ProjectBase.Event.EventDispatcher.RegisterHandler(SkyDriveEvent.LoginInit, RestoreData);
            ProjectBase.Event.EventDispatcher.RegisterHandler(SkyDriveEvent.ClearUser, RestoreData);
            ProjectBase.Event.EventDispatcher.RegisterHandler(SkyDriveEvent.RefreshSyncBoxData, RefreshData);
            ProjectBase.Event.EventDispatcher.RegisterHandler(CoreEventKeys.CheckSyncDownloadUrl, CheckSyncDownloadUrl);
        }


        /// <summary>
        /// Removes the same eight event and handler pairs that StartEventAccept adds.
        /// </summary>
        public void StopEventAccept()
        {
            ProjectBase.Event.EventDispatcher.UnRegisterHandler(CoreEventKeys.DownloadComplete, DownloadComplete);
            ProjectBase.Event.EventDispatcher.UnRegisterHandler(CoreEventKeys.DeleteDownload, DownloadDelete);
            ProjectBase.Event.EventDispatcher.UnRegisterHandler(SkyDriveEvent.RefreshSyncNewData, RefreshNewData);
            ProjectBase.Event.EventDispatcher.UnRegisterHandler(CoreEventKeys.SyncFileListComplete, ListComplete);
            ProjectBase.Event.EventDispatcher.UnRegisterHandler(SkyDriveEvent.LoginInit, RestoreData);
            ProjectBase.Event.EventDispatcher.UnRegisterHandler(SkyDriveEvent.ClearUser, RestoreData);
            ProjectBase.Event.EventDispatcher.UnRegisterHandler(SkyDriveEvent.RefreshSyncBoxData, RefreshData);
            ProjectBase.Event.EventDispatcher.UnRegisterHandler(CoreEventKeys.CheckSyncDownloadUrl, CheckSyncDownloadUrl);
        }
    }
}
