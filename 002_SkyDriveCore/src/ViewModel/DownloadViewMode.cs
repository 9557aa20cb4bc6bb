/*
 * View model for the download page that exposes the shared download lists of
 * ApplicationDatas.Current and two commands for them. Starting, pausing and cancelling a download
 * are requested by firing events through EventDispatcher, not by direct calls. Registered handlers
 * show tips for new and finished downloads, drop local copies after remote deletions in the drive
 * or the sync box, and re-announce the lists when a user logs in or is cleared. StopEventAccept
 * removes the handlers that the constructor registers.
 */
using System.Collections.Generic;
using ProjectCore.mvvm;
using ProjectCore.Model;
using ProjectBase.Util;
using ProjectBase.Event;
using System.Collections.ObjectModel;
using ProjectCore.Event;
using ProjectCore.Config;
using ProjectCore.Util;
using SkyDriveCore.AppFarm;
using ProjectCore.Protocol.SkyDriveProtocol.File;
using System.Linq;

namespace SkyDriveCore.ViewModel
{
    public class DownloadViewMode : BaseNotify
    {
        /// <summary>
        /// Read through the static accessor each time, so after ApplicationDatas.Current is
        /// replaced the next read returns the new instance's list.
        /// </summary>
        public ObservableCollection<DownLoadItem> DownLoadData { get { return ApplicationDatas.Current.DownLoadData; } }
        public ObservableCollection<DownLoadItem> DownLoadComplete { get { return ApplicationDatas.Current.DownLoadComplete; } }
        public ActionCommand<object> ChangeStatus { get; private set; }
        public ActionCommand<object> DeleteItem { get; private set; }

        /// <summary>
        /// The handlers stay registered from construction on until StopEventAccept is called.
        /// </summary>
        public DownloadViewMode():base()
        {
            this.ChangeStatus = new ActionCommand<object>((p) => ChangStatus(p));
            this.DeleteItem = new ActionCommand<object>((p) => Delete(p));
            this.StartEventAccept();
        }

        private void Delete(object p)
        {
            // The command parameter is an ExCommandParameter wrapping the row's item; a wrapped
            // value that is not a DownLoadItem is ignored.
            var item = (p as ExCommandParameter).Parameter as DownLoadItem;
            if (item == null)
                return;
            EventDispatcher.FireEvent(CoreEventKeys.DeleteDownload,new CommonEventArgs(CoreConfig.DownloadItem, item));
        }

        private void ChangStatus(object p)
        {
            var item = (p as ExCommandParameter).Parameter as DownLoadItem;
            if (item == null)
                return;
            // Acts as a toggle: Downloading fires PauseDownload, Stop or Pause fires
            // StartDownload, and any other status does nothing.
            switch (item.Status)
            {
                case DownLoadStaus.Downloading:
                    EventDispatcher.FireEvent(CoreEventKeys.PauseDownload,
                        new CommonEventArgs(CoreConfig.DownloadItem, item));
                    break;
                case DownLoadStaus.Stop:
                case DownLoadStaus.Pause:
                    EventDispatcher.FireEvent(CoreEventKeys.StartDownload,
                        new CommonEventArgs(CoreConfig.DownloadItem,item));
                    break;
                default:
                    break;
            }
        }

        private void DownloadComplete(object sender, CommonEventArgs e)
        {
            if (e == null)
                return;
            var down = e.Get<DownLoadItem>(CoreConfig.DownloadItem);
            if (down == null)
                return;
            // Appends the file name to the localized completion text.
            PopupUtil.Instance.ShowTip(StringResource.DownloadComplete + down.Name, 0.9, 3000);
        }

        private void DeleteSkyDrivefile(object sender, CommonEventArgs e)
        {
            if (e == null)
                return;
            // The deleted file comes in as the sender, not in the event args, and only a
            // DestroyResponse with state true leads on to the local cleanup.
            var re = e.Get<DestroyResponse>(BaseEventKeys.Protocol);
            if (re == null||!re.state)
                return;
            var destroy = sender as SdFileInfo;
            if (destroy == null)
                return;
            DeleteItemFile(destroy.Id);
        }

        private void NewDownload(object sender, CommonEventArgs e)
        {
            if (e == null)
                return;
            var info = e.Get<ProjectCore.Protocol.DownloadInfo>(BaseEventKeys.Protocol);
            // A tip is shown only when the new download has a file name.
            if(!string.IsNullOrEmpty(info.FileName))
                PopupUtil.Instance.ShowTip(StringResource.Downloading+info.FileName, 0.9, 3000);
        }

        private void DeleteSyncBoxfile(object sender, CommonEventArgs e)
        {
            if (e == null)
                return;
            // Sync-box counterpart of DeleteSkyDrivefile; here success means the response's res
            // equals "ok".
            var re = e.Get<ProjectCore.Protocol.Sync.SyncDelResponse>(BaseEventKeys.Protocol);
            if (re == null||re.res!="ok")
                return;
            var destroy = sender as SyncFileInfo;
            if (destroy == null)
                return;
            DeleteItemFile(destroy.Id);
        }

        /// <summary>
        /// Both remote file kinds are matched to downloads by Id. An item still in progress goes
        /// through the DeleteDownload event and the method stops there. Otherwise the completed
        /// list is searched, and the local file is deleted off the UI thread.
        /// </summary>
        private void DeleteItemFile(string id)
        {
            var item = ApplicationDatas.Current.DownLoadData.FirstOrDefault(x => x.Id == id);
            if (item != null)
            {
                EventDispatcher.FireEvent(CoreEventKeys.DeleteDownload, new CommonEventArgs(CoreConfig.DownloadItem, item));
                return;
            }
            // The bound list is searched here, on the UI thread, before going off it.
            var completedItem = ApplicationDatas.Current.DownLoadComplete.FirstOrDefault(x => x.Id == id);
            // The file is deleted in the background, and the item is then removed from the bound
            // list back on the UI thread.
            AppUtil.BackgroundAsyn(() =>
            {
                if (completedItem != null)
                {
                    completedItem.DeleteFile();
                    AppUtil.ExecuteOnUI(() => ApplicationDatas.Current.DownLoadComplete.Remove(completedItem));
                }
            });
        }

        /// <summary>
        /// Login or clearing the user can change which ApplicationDatas instance owns the lists, so
        /// views are told to re-read both properties.
        /// </summary>
        private void Refresh(object sender, CommonEventArgs e)
        {
            RaisePropertyChanged("DownLoadData");
            RaisePropertyChanged("DownLoadComplete");
        }

        public void StartEventAccept()
        {
            EventDispatcher.RegisterHandler(CoreEventKeys.NewDownload, this.NewDownload);
            EventDispatcher.RegisterHandler(CoreEventKeys.DownloadComplete, this.DownloadComplete);
            EventDispatcher.RegisterHandler(CoreEventKeys.FileDestroySuccessful, this.DeleteSkyDrivefile);
            EventDispatcher.RegisterHandler(CoreEventKeys.SyncDeleteComplete, this.DeleteSyncBoxfile);
            EventDispatcher.RegisterHandler(SkyDriveCore.Event.SkyDriveEvent.LoginInit, this.Refresh);
            EventDispatcher.RegisterHandler(SkyDriveCore.Event.SkyDriveEvent.ClearUser, this.Refresh);
        }

        /// <summary>
        /// Mirrors StartEventAccept pair for pair, because a handler is removed only when the same
        /// key and method are passed.
        /// </summary>
        public void StopEventAccept()
        {
            EventDispatcher.UnRegisterHandler(CoreEventKeys.NewDownload, this.NewDownload);
            EventDispatcher.UnRegisterHandler(CoreEventKeys.DownloadComplete, this.DownloadComplete);
            EventDispatcher.UnRegisterHandler(CoreEventKeys.FileDestroySuccessful, this.DeleteSkyDrivefile);
            EventDispatcher.UnRegisterHandler(CoreEventKeys.SyncDeleteComplete, this.DeleteSyncBoxfile);
            EventDispatcher.UnRegisterHandler(SkyDriveCore.Event.SkyDriveEvent.LoginInit, this.Refresh);
            EventDispatcher.UnRegisterHandler(SkyDriveCore.Event.SkyDriveEvent.ClearUser, this.Refresh);
        }
    }
}
