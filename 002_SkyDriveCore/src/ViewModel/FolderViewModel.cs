/*
 * Drives a folder-and-file browser for a remote file store on Windows Phone. It holds the folder
 * on show (Floder) and exposes commands that the view binds to. Each command turns a user action
 * into a protocol request, stamped with the user's resource and user_id, and fires it through
 * EventDispatcher. Replies come back as dispatcher events whose handlers, registered in
 * StartEventAccept, update Floder, download flags on files, the edit mode and the loading popup.
 * Listing is paged through RequestFloderData, and the upadtaing flag keeps paging and the login
 * listing from overlapping until FileListComplete arrives.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Media;
using System.Windows.Media.Animation;
using ProjectBase.Event;
using ProjectBase.Util;
using ProjectCore.Event;
using ProjectCore.mvvm;
using ProjectCore.Util;
using ProjectCore.Model;
using SkyDriveCore.AppFarm;
using ProjectCore.Protocol.SkyDriveProtocol.Folder;
using ProjectCore.Protocol.SkyDriveProtocol.File;
using ProjectCore.Protocol.SkyDriveProtocol.RecycleBin;
using ProjectCore.Protocol.SkyDriveProtocol;
using ProjectCore.Protocol;
using System.IO.IsolatedStorage;
using System.IO;
using ProjectCore.Config;
using SkyDriveCore.Event;
using Microsoft.Phone.Shell;


namespace SkyDriveCore.ViewModel
{
    public class FolderViewModel : BaseNotify
    {
          #region Command  及相应Acion
        /// <summary>
        /// Commands bound by the view. RegisterFloderCommand and RegisterFileCommand create all of
        /// them. The private setters raise no change notification, so the commands must exist
        /// before the view binds, and the constructor makes sure of that. Most handlers cast the
        /// command parameter to ExCommandParameter and read the item from its Parameter or from its
        /// Sender's DataContext, so any other parameter type fails at that cast.
        /// </summary>
        public ActionCommand<Object> ItemTap { get; private set; }
        public ActionCommand<Object> GetFolderList { get; private set; }
        public ActionCommand<Object> RenameFolder { get; private set; }
        public ActionCommand<Object> CreateFolder { get; private set; }
        public ActionCommand<Object> DeleteFolder { get; private set; }        
        public ActionCommand<Object> MoveFolder { get; private set; }
        public ActionCommand<Object> ShareFolder { get; private set; }
        public ActionCommand<Object> MyFilesTap { get; private set; }
        public ActionCommand<Object> MyDoumentTap { get; private set; }
        public ActionCommand<Object> MyAlbumTap  { get; private set; }
        public ActionCommand<Object> MyMusicTap { get; private set; }
        public ActionCommand<Object> MyVideoTap { get; private set; }
        public ActionCommand<Object> SyncBoxTap { get; private set; }
        public ActionCommand<Object> ShareEmail { get; private set; }
        public ActionCommand<Object> ShareSms { get; private set; }
        public ActionCommand<Object> ViewImage  { get; private set; }
        public ActionCommand<object> Back { get; private set; }
        /// <summary>
        /// Asks for the next page of the folder on show; see GetMoreData for when a request is
        /// actually sent.
        /// </summary>
        public ActionCommand<object> MoreData { get; private set; }
        //FilesCommand
        public ActionCommand<Object> GetFileList { get; private set; }
        public ActionCommand<Object> UpdataFile { get; private set; }
        public ActionCommand<Object> DownloadFile { get; private set; }
        public ActionCommand<Object> UploadFile { get; private set; }
        public ActionCommand<Object> DeleteFile { get; private set; }
        public ActionCommand<Object> MoveFile { get; private set; }
        public ActionCommand<Object> CopyFile { get; private set; }
        public ActionCommand<Object> ShareFile { get; private set; }
        public ActionCommand<Object> SearchFile { get; private set; }
        public ActionCommand<Object> RenewFile { get; private set; }
        /// <summary>
        /// Runs Union, which sends one DestroyAll request for a single file.
        /// </summary>
        public ActionCommand<Object> DeleteUnion { get; private set; }
        //RecycleBinCommand
        public ActionCommand<Object> GetRecycleBin { get; private set; }
        public ActionCommand<Object> Revert { get; private set; }
        public ActionCommand<Object> PurgeRecycleBin { get; private set; }
        public ActionCommand<Object> RefreshListData { get; private set; }
        /// <summary>
        /// Deletes whichever kind of item it is given; DeleteItem picks the folder or file path by
        /// the parameter's runtime type.
        /// </summary>
        public ActionCommand<Object> DeleteCommand { get; private set; }
        public ActionCommand<Object> ShareToFriendCommand { get; private set; }
        #endregion

        #region Attribute
        /// <summary>
        /// Folder whose contents are on show. GetFloderData, GoBack, GetRootList and
        /// UpdataFolderList replace it; this class never fills its Files list directly.
        /// </summary>
        private FloderInfo _floder;

        public FloderInfo Floder
        {
            get { return _floder; }
            // Raises PropertyChanged on every assignment, even when the same folder is assigned
            // again, so bindings re-read it each time GetRootList or UpdataFolderList re-assigns
            // the root.
            set
            {
                _floder = value;
                RaisePropertyChanged("Floder");
            }
        }

        /// <summary>
        /// Guard against overlapping list requests. GetMoreData and GetRootList set it;
        /// GetListComplete clears it when FileListComplete arrives. GetMoreData also clears it at
        /// once when it decides not to send a request.
        /// </summary>
        private bool upadtaing;

        /// <summary>
        /// Passes through the shared collection held by ApplicationDatas; this view model raises no
        /// change for it and only sends the recycle-bin requests.
        /// </summary>
        public System.Collections.ObjectModel.ObservableCollection<SdFileInfo> RecycleBinList { get { return ApplicationDatas.Current.RecycleBinList; } }

        /// <summary>
        /// Starts hidden; EditListFile flips it between Visible and Collapsed on each EditList
        /// event.
        /// </summary>
        private Visibility _isEdit = Visibility.Collapsed;
        public Visibility IsEdit
        {
            get { return _isEdit; }
            set
            {
                _isEdit = value;
                RaisePropertyChanged("IsEdit");
            }
        }
        #endregion



        #region  ActionMothed
        //MyTap

        // Each area tap opens that area's top folder the way ItemTap opens a folder. My files is
        // the root itself (area 1).
        private void MyFilesTapd(Object p)
        {
            GetFloderData(ApplicationDatas.Current.RootFloder);
        }
        private void MyDoumentTapd(Object p)
        {
            // GetAreaFloder returns null until the root has been listed, and GetFloderData then
            // returns at once, so these area taps do nothing before the root listing arrives.
            GetFloderData(GetAreaFloder("2"));
        }
        private void MyAlbumTapd(Object p)
        {
            GetFloderData(GetAreaFloder("3"));
        }
        private void MyMusicTapd(Object p)
        {
            GetFloderData(GetAreaFloder("4"));
        }
        private void MyVideoTapd(Object p)
        {
            GetFloderData(GetAreaFloder("9"));
        }
        private void SyncBoxTapd(Object p)
        {
            // Navigates first. The sync root is fetched only when the sync box is activated in
            // settings and its Files are still null, so later visits reuse what was loaded.
            EventDispatcher.NavigationEvent(null, new CommonEventArgs(BaseEventKeys.NavigateKey, NavigaitonEventKeys.SyncBoxView));
            if (ApplicationDatas.Current.Setting.IsActivatedSyncBox && ApplicationDatas.Current.SyncRoot.Files == null)
            {
                EventDispatcher.FireEvent(SkyDriveEvent.GetSyncRootData, new CommonEventArgs());
            }
        }
        //Folder
        private void FolderList(Object parameter)
        {
            // Requests the folder list for the current user; the null sender means no folder
            // object receives the reply.
            FolderRequest request = new FolderRequest();
            request.source = ApplicationDatas.Current.UserInfo.resource;
            request.user_id = ApplicationDatas.Current.UserInfo.user_id;
            EventDispatcher.FireEvent(null, CoreEventKeys.FolderList, new CommonEventArgs(BaseEventKeys.Protocol, request));

        }
        private void GetMoreData(Object parameter)
        {
            // A second MoreData tap while a page is still loading is dropped here.
            if (upadtaing)
            {
                return;
            }
            upadtaing = true;
            int fileCount = Floder.Files == null ? 0 : Floder.Files.Count;
            // More pages are assumed only when the loaded count is a whole number of pages. With
            // DataLimit 20: 40 items gives a request at offset 40 for 20 more, while 45 items
            // means the last page was short, so nothing is sent.
            if (fileCount > 0 && fileCount % ApplicationConfig.DataLimit == 0)
            {
                RequestFloderData(Floder, ApplicationConfig.DataLimit,fileCount);
                PopupUtil.Instance.ShowMessageLoading(SkyDriveCore.AppFarm.StringResource.GetMoreDataing);
            }
            else
            {
                // No request went out, so no FileListComplete will clear the flag; it has to be
                // released here, or paging would stay blocked.
                upadtaing = false;
            }
        }

        private void FolderCreate(Object parameter)
        {
            // Create uses the same FolderUpdate request as rename but sets no cid. The new folder
            // is described by its TypeId, ParentId and Name taken from the item.
            FloderInfo file = (parameter as ExCommandParameter).Parameter as FloderInfo;
            if (file == null)
            {
                return;
            }
            UpdataFolderRequest request = new UpdataFolderRequest();
            request.source = ApplicationDatas.Current.UserInfo.resource;
            request.user_id = ApplicationDatas.Current.UserInfo.user_id;
            request.aid = file.TypeId;
            request.pid = file.ParentId;
            request.name = file.Name;
            EventDispatcher.FireEvent(file, CoreEventKeys.FolderUpdate, new CommonEventArgs(BaseEventKeys.Protocol, request));


        }
        private void FolderRename(Object parameter)
        {
            FloderInfo file = (parameter as ExCommandParameter).Parameter as FloderInfo;
            if (file == null)
            {
                return;
            }
            UpdataFolderRequest request = new UpdataFolderRequest();
            request.source = ApplicationDatas.Current.UserInfo.resource;
            request.user_id = ApplicationDatas.Current.UserInfo.user_id;
            request.aid = file.TypeId;
            // Setting cid to the folder's own Id is the only field that makes this a rename rather
            // than a create.
            request.cid = file.Id;
            request.pid = file.ParentId;
            request.name = file.Name;
            EventDispatcher.FireEvent(file, CoreEventKeys.FolderUpdate, new CommonEventArgs(BaseEventKeys.Protocol, request));
        }
        private void FolderDelete(Object parameter)
        {
            FloderInfo file = (parameter as ExCommandParameter).Parameter as FloderInfo;
            if (file == null)
            {
                return;
            }
            MessageBoxResult mr = MessageBoxResult.Cancel;
            // Nothing is sent unless the user confirms with OK.
            mr = MessageBox.Show(SkyDriveCore.AppFarm.StringResource.IsDeleteFile,"", MessageBoxButton.OKCancel);
            if (mr == MessageBoxResult.OK)
            {
                DestroyFolderRequest request = new DestroyFolderRequest();
                request.source = ApplicationDatas.Current.UserInfo.resource;
                request.user_id = ApplicationDatas.Current.UserInfo.user_id;
                request.aid = file.TypeId;
                request.cids = file.Id;
                EventDispatcher.FireEvent(file, CoreEventKeys.FolderDestroy, new CommonEventArgs(BaseEventKeys.Protocol, request));
                // The folder is taken out of its parent's list right after the request is fired,
                // without waiting for FolderDestroySuccessful. A folder without a ParentFloder
                // stays in whatever list shows it.
                if (file.ParentFloder != null)
                {
                    file.ParentFloder.Files.Remove(file);
                }
            }


        }
        private void FolderMove(Object parameter)
        {
            FloderInfo file = (parameter as ExCommandParameter).Parameter as FloderInfo;
            if (file == null)
            {
                return;
            }
            MoveFolderRequest request = new MoveFolderRequest();
            request.source = ApplicationDatas.Current.UserInfo.resource;
            request.user_id = ApplicationDatas.Current.UserInfo.user_id;
            request.aid = file.TypeId;
            request.cid = file.Id;
            // The destination is fixed at aid "2", cid "0", the same pair GetAreaFloder looks up
            // for area "2"; only the source comes from the item.
            request.to_aid = "2";
            request.to_cid = "0";
            EventDispatcher.FireEvent(file, CoreEventKeys.FolderMove, new CommonEventArgs(BaseEventKeys.Protocol, request));
        }

        private void Refresh(Object parameter)
        {
            // RefreshSkyDriveData calls this with a null parameter; the only precondition is that
            // some folder is on show.
            if (Floder == null)
            {
                return;
            }
            // Marks the folder before the reload. First-page and reload requests set refresh;
            // GetMoreData's paging requests leave it as it is.
            Floder.refresh = true;
            // Refresh reloads from offset 0 with the current item count as the limit, so a list
            // grown by paging keeps its length. With 60 items loaded, the request is offset 0,
            // limit 60. When Files is null or empty, one page of 20 is asked for.
            RequestFloderData(Floder, Floder.Files == null || Floder.Files.Count == 0 ? ApplicationConfig.DataLimit : Floder.Files.Count);
            PopupUtil.Instance.ShowMessageLoading(SkyDriveCore.AppFarm.StringResource.Refreshing);
        }
        private void GoBack(Object parameter)
        {
            // At the root, where ParentFloder is null, Back leaves Floder unchanged.
            if (Floder != null)
            {
                if (Floder.ParentFloder != null)
                {
                    Floder = Floder.ParentFloder;
                }
            }
        }
        private void FolderShare(Object parameter)
        {
            FloderInfo file = (parameter as ExCommandParameter).Parameter as FloderInfo;
            if (file == null)
            {
                return;
            }
            // Sharing toggles. An unshared folder asks for confirmation and then sends flag 1; a
            // shared one sends flag 0 at once, with no prompt.
            if (!file.FloderShare)
            {
                MessageBoxResult mr = MessageBox.Show("是否分享此文件夹", "", MessageBoxButton.OKCancel);
                if (mr == MessageBoxResult.OK)
                {
                    RequestFloderShare(file, 1);
                }
            }
            else
            {
                RequestFloderShare(file, 0);
            }


        }
        private void RequestFloderShare(FloderInfo info, int flag)
        {
            ShareFolderRequest request = new ShareFolderRequest();
            request.source = ApplicationDatas.Current.UserInfo.resource;
            request.user_id = ApplicationDatas.Current.UserInfo.user_id;
            request.aid = info.TypeId;
            request.cid = info.Id;
            request.flag = flag;
            EventDispatcher.FireEvent(info, CoreEventKeys.FolderShare, new CommonEventArgs(BaseEventKeys.Protocol, request));
        }

        private void DeleteItem(Object p)
        {
            // The original parameter is passed on, so FolderDelete or FilerDelete re-read it and
            // each shows its own confirmation. Items of any other type are ignored.
            Object data = (p as ExCommandParameter).Parameter;
            if (data is FloderInfo)
            {
                FolderDelete(p);
            }
            else if (data is SdFileInfo)
            {
                FilerDelete(p);
            }
        }


        private void ShareToFriend(Object p)
        {
            // Calls the SdFileInfo overload in the Tool region. Overload resolution picks it
            // because file is typed SdFileInfo, so this does not recurse. A null file is ignored
            // there.
            SdFileInfo file = (p as ExCommandParameter).Parameter as SdFileInfo;
            ShareToFriend(file);
        }

        private void ItemTaped(Object p)
        {
            // The tapped item comes from the sender element's DataContext rather than from
            // Parameter, so the Sender must be a FrameworkElement.
            Object item = ((p as ExCommandParameter).Sender as FrameworkElement).DataContext;
            if (item is FloderInfo)
            {
                FloderInfo floder = item as FloderInfo;
                GetFloderData(floder);
            }
            else if (item is SdFileInfo)
            {
                SdFileInfo file = item as SdFileInfo;
                // Files are not opened here; a tap navigates to the property view with the file as
                // sender.
                EventDispatcher.NavigationEvent(file, new CommonEventArgs(BaseEventKeys.NavigateKey, NavigaitonEventKeys.FilePropertyView));

            }

        }
        private void ShareEmailed(Object parameter)
        {
            SdFileInfo file = (parameter as ExCommandParameter).Parameter as SdFileInfo;
            if (file == null)
            {
                return;
            }
            // Only navigates; the share request itself is sent later by SendEmailClick.
            EventDispatcher.NavigationEvent(file, new CommonEventArgs(BaseEventKeys.NavigateKey,NavigaitonEventKeys.EmailShareView));
        }
        private void ShareSmsed(Object parameter)
        {
            SdFileInfo file = (parameter as ExCommandParameter).Parameter as SdFileInfo;
            if (file == null)
            {
                return;
            }
            // The contact view receives the file's keys in its query string. For example, Id "15",
            // category_id "3" and area_id "2" give "?id=15&cid=3&aid=2" appended to the
            // ContactView key.
            string param = string.Format("?id={0}&cid={1}&aid={2}", file.Id, file.category_id, file.area_id);
            EventDispatcher.NavigationEvent(file, new CommonEventArgs(BaseEventKeys.NavigateKey, NavigaitonEventKeys.ContactView + param));
        }
        //File
        private void FilerList(Object parameter)
        {
            // The folder comes from the Sender's DataContext. It is reloaded from its first page
            // with refresh set, the same way RequestFileListData does it.
            object obj = (parameter as ExCommandParameter).Sender;
            FloderInfo floderInfo = ((obj as FrameworkElement).DataContext as FloderInfo);
            floderInfo.refresh = true;
            RequestFloderData(floderInfo, ApplicationConfig.DataLimit);
        }
        private void FilerUpdata(Object parameter)
        {
            SdFileInfo file = (parameter as ExCommandParameter).Parameter as SdFileInfo;
            if (file == null)
            {
                return;
            }
            // Sends the file's current Name and file_description together, so both have to be set
            // on the item before the command runs.
            UpdataRequest request = new UpdataRequest();
            request.file_id = file.Id;
            request.file_name = file.Name;
            request.file_desc = file.file_description;
            request.aid = file.area_id;
            request.cid = file.category_id;
            request.source = ApplicationDatas.Current.UserInfo.resource;
            request.user_id = ApplicationDatas.Current.UserInfo.user_id;
            EventDispatcher.FireEvent(file, CoreEventKeys.FileUpdata, new CommonEventArgs(BaseEventKeys.Protocol, request));
        }
        private void FilerDownload(Object parameter)
        {
            SdFileInfo file = (parameter as ExCommandParameter).Parameter as SdFileInfo;
            if (file == null)
            {
                return;
            }
            // When the file already has a Url, the request round trip is skipped. A NewDownload is
            // queued directly with its save and buffering paths from ApplicationService and its
            // size.
            if (file.Url != null)
            {
                DownloadInfo downloadInfo = new DownloadInfo();
                downloadInfo.Id = file.Id;
                downloadInfo.SavePath = ApplicationService.GetFileSavePath(file);
                downloadInfo.BuffingPath = ApplicationService.GetBuffingPath(file);
                downloadInfo.FileName = file.Name;
                downloadInfo.Url = file.Url;
                downloadInfo.TotalSize = file.Size_L;
                EventDispatcher.FireEvent(CoreEventKeys.NewDownload, new CommonEventArgs(BaseEventKeys.Protocol, downloadInfo));
                return;
            }
            // Without a Url, a DownLoadRequest is sent first; the file goes along as sender for
            // whatever handles FileDownload.
            DownLoadRequest request = new DownLoadRequest();
            request.file_id = file.Id;
            request.source = ApplicationDatas.Current.UserInfo.resource;
            request.user_id = ApplicationDatas.Current.UserInfo.user_id;
            EventDispatcher.FireEvent(file, CoreEventKeys.FileDownload, new CommonEventArgs(BaseEventKeys.Protocol, request));

        }
        private void FilerUpload(Object parameter)
        {

            SdFileInfo file = (parameter as ExCommandParameter).Parameter as SdFileInfo;
            if (file == null)
            {
                return;
            }
            UpLoadRequest request = new UpLoadRequest();
            // The upload request carries the user's resource as its cookie rather than in a source
            // field.
            request.cookie = ApplicationDatas.Current.UserInfo.resource;
            request.aid = file.area_id;
            request.cid = file.category_id;
            CommonEventArgs args = new CommonEventArgs(CoreConfig.UploadParameter, request);
            // file.Id is used both as the upload file name and as the isolated-storage path read
            // just below.
            args.Add(CoreConfig.UploadFilename, file.Id);            
            using (IsolatedStorageFile iso = IsolatedStorageFile.GetUserStoreForApplication())
            {
                // The stream is added only when that path exists. It is handed on in args and not
                // closed here, so the NewUpload handler receives it open. The using block disposes
                // only the store object.
                if (iso.FileExists(file.Id))
                {
                    IsolatedStorageFileStream stream = iso.OpenFile(file.Id, FileMode.Open, FileAccess.Read); 
                    args.Add(CoreConfig.UploadStream, stream);
                }
            }
            EventDispatcher.FireEvent(file, CoreEventKeys.NewUpload, args);
        }
        private void FilerMove(Object parameter)
        {
            SdFileInfo file = (parameter as ExCommandParameter).Parameter as SdFileInfo;
            if (file == null)
            {
                return;
            }
            FileMoveRequest request = new FileMoveRequest();
            request.ids = file.Id;
            // cp 0 makes this a move; FilerCopy sends the same FileMoveRequest with cp 1. The
            // destination is fixed at aid "2", cid "0" in both.
            request.cp = 0;
            request.aid = file.area_id;
            request.cid = file.category_id;
            request.to_aid = "2";
            request.to_cid = "0";
            request.source = ApplicationDatas.Current.UserInfo.resource;
            request.user_id = ApplicationDatas.Current.UserInfo.user_id;
            EventDispatcher.FireEvent(file, CoreEventKeys.FileMove, new CommonEventArgs(BaseEventKeys.Protocol, request));
        }
        private void FilerCopy(Object parameter)
        {
            SdFileInfo file = (parameter as ExCommandParameter).Parameter as SdFileInfo;
            if (file == null)
            {
                return;
            }
            FileMoveRequest request = new FileMoveRequest();
            request.ids = file.Id;
            // Only cp differs from FilerMove; both go out under the FileMove event.
            request.cp = 1;
            request.aid = file.area_id;
            request.cid = file.category_id;
            request.to_aid = "2";
            request.to_cid = "0";
            request.source = ApplicationDatas.Current.UserInfo.resource;
            request.user_id = ApplicationDatas.Current.UserInfo.user_id;
            EventDispatcher.FireEvent(file, CoreEventKeys.FileMove, new CommonEventArgs(BaseEventKeys.Protocol, request));
        }
        private void FilerRenew(Object parameter)
        {
            SdFileInfo file = (parameter as ExCommandParameter).Parameter as SdFileInfo;
            if (file == null)
            {
                return;
            }
            // Restores a file by id within its own area and category.
            RenewRequest request = new RenewRequest();
            request.ids = file.Id;
            request.aid = file.area_id;
            request.cid = file.category_id;
            request.source = ApplicationDatas.Current.UserInfo.resource;
            request.user_id = ApplicationDatas.Current.UserInfo.user_id;
            EventDispatcher.FireEvent(file, CoreEventKeys.FileRenew, new CommonEventArgs(BaseEventKeys.Protocol, request));
        }
        private void FilerSearch(Object parameter)
        {
            SdFileInfo file = (parameter as ExCommandParameter).Parameter as SdFileInfo;
            if (file == null)
            {
                return;
            }
            // The item passed in is used only as a carrier for the search text in its Name; the
            // first 20 results are requested from offset 0.
            ProjectCore.Protocol.SkyDriveProtocol.File.SearchRequest request = new ProjectCore.Protocol.SkyDriveProtocol.File.SearchRequest();
            request.source = ApplicationDatas.Current.UserInfo.resource;
            request.user_id = ApplicationDatas.Current.UserInfo.user_id;
            request.limit = 20;
            request.offset = 0;
            request.search_value = file.Name;
            // FileSearch shows the results as a folder under the one shown now, so Back returns.
            file.ParentFloder = Floder;
            EventDispatcher.FireEvent(file, CoreEventKeys.FileSearch, new CommonEventArgs(BaseEventKeys.Protocol, request));

        }



        private void FilerShare(Object parameter)
        {
            SdFileInfo file = (parameter as ExCommandParameter).Parameter as SdFileInfo;
            if (file == null)
            {
                return;
            }
            // A plain share sends flag 0; SendEmailClick sends flag 1 through the same
            // RequestFileShare.
            RequestFileShare(file, 0);

        }

        /// <summary>
        /// Builds the file share request from the item's id, area and category; flag is passed
        /// through as given.
        /// </summary>
        private void RequestFileShare(SdFileInfo info, int flag)
        {
            ProjectCore.Protocol.SkyDriveProtocol.File.ShareRequest request = new ProjectCore.Protocol.SkyDriveProtocol.File.ShareRequest();
            request.source = ApplicationDatas.Current.UserInfo.resource;
            request.user_id = ApplicationDatas.Current.UserInfo.user_id;
            request.ids = info.Id;
            request.aid = info.area_id;
            request.cid = info.category_id;
            request.flag = flag;
            EventDispatcher.FireEvent(info, CoreEventKeys.FileShare, new CommonEventArgs(BaseEventKeys.Protocol, request));
        }

        private void FilerDelete(Object parameter)
        {
            SdFileInfo file = (parameter as ExCommandParameter).Parameter as SdFileInfo;
            if (file == null)
            {
                return;
            }
            MessageBoxResult mr = MessageBoxResult.Cancel;
            // As with folders, nothing is sent unless the user confirms with OK.
            mr = MessageBox.Show(SkyDriveCore.AppFarm.StringResource.IsDeleteFile, "", MessageBoxButton.OKCancel);
            if (mr == MessageBoxResult.OK)
            {
                ProjectCore.Protocol.SkyDriveProtocol.File.DestroyRequest request = new ProjectCore.Protocol.SkyDriveProtocol.File.DestroyRequest();
                request.source = ApplicationDatas.Current.UserInfo.resource;
                request.user_id = ApplicationDatas.Current.UserInfo.user_id;
                request.ids = file.Id;
                request.aid = file.area_id;
                request.cid = file.category_id;
                EventDispatcher.FireEvent(file, CoreEventKeys.FileDestroy, new CommonEventArgs(BaseEventKeys.Protocol, request));
                // The file is removed from its parent's list right after firing FileDestroy,
                // before any reply arrives.
                if (file.ParentFloder != null)
                {
                    file.ParentFloder.Files.Remove(file);
                }
            }
        }

        private void RecycleBin(Object parameter)
        {
            // Asks for the first 20 recycle-bin entries from offset 0. The reply is expected to
            // fill the shared RecycleBinList, which this method does not touch.
            RecycleBinListRequest request = new RecycleBinListRequest();
            request.source = ApplicationDatas.Current.UserInfo.resource;
            request.user_id = ApplicationDatas.Current.UserInfo.user_id;
            request.limit = 20;
            request.offset = 0;
            EventDispatcher.FireEvent(null, CoreEventKeys.RecycleBin, new CommonEventArgs(BaseEventKeys.Protocol, request));


        }
        private void FileRevert(Object parameter)
        {
            SdFileInfo file = (parameter as ExCommandParameter).Parameter as SdFileInfo;
            if (file == null)
            {
                return;
            }
            // Recycle-bin entries are addressed by tid, which is taken from the entry's Id.
            ProjectCore.Protocol.SkyDriveProtocol.RevertRequest request = new ProjectCore.Protocol.SkyDriveProtocol.RevertRequest();
            request.source = ApplicationDatas.Current.UserInfo.resource;
            request.user_id = ApplicationDatas.Current.UserInfo.user_id;
            request.tid = file.Id;
            EventDispatcher.FireEvent(file, CoreEventKeys.RecycleBinRevert, new CommonEventArgs(BaseEventKeys.Protocol, request));
        }
        private void Purge(Object parameter)
        {
            SdFileInfo file = (parameter as ExCommandParameter).Parameter as SdFileInfo;
            if (file == null)
            {
                return;
            }
            // Permanent removal of one recycle-bin entry; like revert, it is keyed by tid from the
            // entry's Id.
            ProjectCore.Protocol.SkyDriveProtocol.RecycleBin.DelRequest request = new ProjectCore.Protocol.SkyDriveProtocol.RecycleBin.DelRequest();
            request.source = ApplicationDatas.Current.UserInfo.resource;
            request.user_id = ApplicationDatas.Current.UserInfo.user_id;
            request.tid = file.Id;
            request.pass = "";
            EventDispatcher.FireEvent(file, CoreEventKeys.RecycleBinDel, new CommonEventArgs(BaseEventKeys.Protocol, request));
        }
        private void Union(Object parameter)
        {
            SdFileInfo file = (parameter as ExCommandParameter).Parameter as SdFileInfo;
            if (file == null)
            {
                return;
            }
            // DestroyAll is sent for this one file only, by file_ids with its area and category.
            ProjectCore.Protocol.SkyDriveProtocol.DestroyAllRequest request = new ProjectCore.Protocol.SkyDriveProtocol.DestroyAllRequest();
            request.source = ApplicationDatas.Current.UserInfo.resource;
            request.user_id = ApplicationDatas.Current.UserInfo.user_id;
            request.cids = "";
            request.file_ids = file.Id;
            request.aid = file.area_id;
            request.cid = file.category_id;
            EventDispatcher.FireEvent(file, CoreEventKeys.DestroyAll, new CommonEventArgs(BaseEventKeys.Protocol, request));
        }

        #endregion
        #region Event Mothed

        private void UpdataFolderList(object sender, CommonEventArgs e)
        {
            // On a root update, the root folder is shown again, whatever folder was on show
            // before.
            Floder = ApplicationDatas.Current.RootFloder;
        }
        private void GetListComplete(object sender, CommonEventArgs e)
        {

            // The only event handler that releases the paging guard set by GetMoreData and
            // GetRootList.
            upadtaing = false;
        }
        private void RefreshSkyDriveData(object sender, CommonEventArgs e)
        {
            // Reloads the folder on show with its current length kept, as Refresh does for the
            // command.
            Refresh(null);
        }
        private void EditListFile(object sender, CommonEventArgs e)
        {
            // Each EditList event flips the edit area's visibility, so two events in a row leave
            // it as it was.
            if (IsEdit == Visibility.Collapsed)
            {
                IsEdit = Visibility.Visible;
            }
            else
            {
                IsEdit = Visibility.Collapsed;
            }
        }
        private void NotifyDeleteFolder(object sender, CommonEventArgs e)
        {

        }
        private void NotifyDeleteFile(object sender, CommonEventArgs e)
        {

        }
        private void DeleteDownLoadedFile(object sender, CommonEventArgs e)
        {
            // Acts only on a finished download whose Id parses as a long; other items are skipped.
            if (e == null)
            {
                return;
            }
            DownLoadItem item = e.Get<DownLoadItem>(CoreConfig.DownloadItem);
            if (item == null || item.Status != DownLoadStaus.Finish)
            {
                return;
            }
            long result = 0;
            bool IsNumber = long.TryParse(item.Id, out result);
            if (!IsNumber)
            {
                return;
            }
            string id = item.Id;

            // Id is copied to a local before the closure. The lookup through RootFloder.GetFile
            // runs in the background and clears IsDownload on the matching file, if one is found.
            AppUtil.BackgroundAsyn(delegate()
            {
                SdFileInfo file = ApplicationDatas.Current.RootFloder.GetFile(id) as SdFileInfo;
                if (file != null)
                {
                    file.IsDownload = false;
                }

            });

        }
        private void UpdataFloderData(object sender, CommonEventArgs e)
        {
            // Marks each file on show whose Id appears in DownLoadComplete. Every completed
            // download is compared with every file, so 5 downloads and 40 files make 200
            // comparisons. Floder must be set when this event arrives.
            if (Floder.Files != null && Floder.Files.Count > 0)
            {
                for (int i = 0; i < ApplicationDatas.Current.DownLoadComplete.Count; i++)
                {
                    for (int j = 0; j < Floder.Files.Count; j++)
                    {
                        if (ApplicationDatas.Current.DownLoadComplete[i].Id == Floder.Files[j].Id)
                        {
                            SdFileInfo file = Floder.Files[j] as SdFileInfo;
                            if (file != null)
                            {
                                file.IsDownload = true;
                            }
                        }
                    }
                }
            }
            // Closes the loading popup opened by GetFloderData, Refresh or GetMoreData, whether or
            // not any file was marked.
            PopupUtil.Instance.Stop();
        }
        /// <summary>
        /// Mirrors DeleteDownLoadedFile with the same finished-item and numeric-id checks, but sets
        /// IsDownload to true.
        /// </summary>
        private void DownloadComplete(object sender, CommonEventArgs e)
        {
            if (e == null)
            {
                return;
            }
            DownLoadItem item = e.Get<DownLoadItem>(CoreConfig.DownloadItem);
            if (item == null || item.Status != DownLoadStaus.Finish)
            {
                return;
            }
            long result = 0;
            bool IsNumber = long.TryParse(item.Id, out result);
            if (!IsNumber)
            {
                return;
            }
            string id = item.Id;

            AppUtil.BackgroundAsyn(delegate()
            {
                SdFileInfo file = ApplicationDatas.Current.RootFloder.GetFile(id) as SdFileInfo;
                if (file != null)
                {
                    file.IsDownload = true;
                }

            });
        }
        private void UploadComplete(object sender, CommonEventArgs e)
        {
            // UploadComplete comes twice for one finished upload; only the one carrying the item
            // reloads, and only when no other upload is running, so reloads do not overlap. The
            // first page of the folder on show is reloaded on the UI thread.
            if (e == null || e.Get<UploadItem>(CoreConfig.UploadItem) == null || ProjectCore.Controller.UploadManage.Current.IsTaskUploding())
            {
                return;
            }
            AppUtil.ExecuteOnUI(() => RequestFileListData(Floder, e));
        }
        private void SaveFileShare(object sender, CommonEventArgs e)
        {

        }
        private void SaveFloderShare(object sender, CommonEventArgs e)
        {

        }
        /// <summary>
        /// act when imageViewmode goback
        /// </summary>
        private void GobackReadData(object sender, CommonEventArgs e)
        {
            // Same as the Back command: moves to the parent folder if there is one.
            GoBack(null);
        }
        private void RequestFileListData(object sender, CommonEventArgs e)
        {
            // The sender must be the folder to reload. UploadComplete passes Floder here, and a
            // non-folder sender is ignored.
            FloderInfo file = sender as FloderInfo;
            if (file == null)
            {
                return;
            }
            file.refresh = true;
            RequestFloderData(file, ApplicationConfig.DataLimit);

        }
        /// <summary>
        /// Central builder for every listing request in this class. The folder is sent as the event
        /// sender, so the reply can be matched to it. Offset defaults to 0, which gives a first
        /// page or a reload.
        /// </summary>
        private void RequestFloderData(FloderInfo info,int dataLimit,int offset=0,bool RequstFloder=true)
        {
            ProjectCore.Protocol.SkyDriveProtocol.File.FileListRequest request = new ProjectCore.Protocol.SkyDriveProtocol.File.FileListRequest();
            request.aid = info.TypeId;
            request.cid = info.Id;
            request.source = ApplicationDatas.Current.UserInfo.resource;
            request.user_id = ApplicationDatas.Current.UserInfo.user_id;
            request.offset = offset;
            request.limit = dataLimit;
            // show_dir 1 includes subfolders in the listing; every call in this class leaves
            // RequstFloder at its default of true.
            if (RequstFloder)
            {
                request.show_dir = 1;
            }
            else
            {
                request.show_dir = 0;
            }
            EventDispatcher.FireEvent(info, CoreEventKeys.FileList, new CommonEventArgs(BaseEventKeys.Protocol, request));
        }

        private void RequestDownloadImage(SdFileInfo fileInfo)
        {
            // A file that already has a Url navigates straight to the image view with the Url as
            // sender.
            if (fileInfo.Url != null)
            {
                EventDispatcher.NavigationEvent(fileInfo.Url, new CommonEventArgs(BaseEventKeys.NavigateKey,NavigaitonEventKeys.ViewImage ));

                return;
            }
            DownLoadRequest request = new DownLoadRequest();
            request.file_id = fileInfo.Id;
            request.source = ApplicationDatas.Current.UserInfo.resource;
            request.user_id = ApplicationDatas.Current.UserInfo.user_id;
            // Without a Url, the image is requested first and the caller navigates with the file
            // itself; ViewImageClick does that.
            EventDispatcher.FireEvent(fileInfo, CoreEventKeys.ImageDownLoad, new CommonEventArgs(BaseEventKeys.Protocol, request));
        }

        private void DownloadImageComplete(object sender, CommonEventArgs e)
        {
            // Relays the finished image to NotifyImage with the same sender and no arguments.
            EventDispatcher.FireEvent(sender, CoreEventKeys.NotifyImage, null);
        }
        private void SendEmailClick(object sender, CommonEventArgs e)
        {
            SdFileInfo file = sender as SdFileInfo;
            if (file == null)
            {
                return;
            }
            // The file is flagged as an e-mail share before the share request goes out with flag
            // 1.
            file.isEmailShare = true;
            RequestFileShare(file, 1);
        }

        private void ShareToFriend(object sender, CommonEventArgs e)
        {
            SdFileInfo file = sender as SdFileInfo;
            ShareToFriend(file);
        }
        private void SendSmsClick(object sender, CommonEventArgs e)
        {
            SdFileInfo file = sender as SdFileInfo;
            if (file == null)
            {
                return;
            }
            // Uses the same query format as ShareSmsed, but the file arrives as the event sender
            // rather than as a command parameter.
            string param = string.Format("?id={0}&cid={1}&aid={2}", file.Id, file.category_id, file.area_id);
            EventDispatcher.NavigationEvent(file, new CommonEventArgs(BaseEventKeys.NavigateKey, NavigaitonEventKeys.ContactView + param));
        }
        private void ViewImageClick(object sender, CommonEventArgs e)
        {
            SdFileInfo file = sender as SdFileInfo;
            if (file == null)
            {
                return;
            }
            // Only these four ico values count as images. The comparison is exact, so "JPG" is not
            // matched and nothing happens for it.
            if (file.ico == "jpg" || file.ico == "png" || file.ico == "gif" || file.ico == "bmp")
            {
                RequestDownloadImage(file);
                // RequestDownloadImage has already navigated when a Url exists, so this second
                // navigation covers only the no-Url case, and exactly one navigation happens
                // either way.
                if (file.Url == null)
                {
                    EventDispatcher.NavigationEvent(file, new CommonEventArgs(BaseEventKeys.NavigateKey, NavigaitonEventKeys.ViewImage));
                }
            }
        }
        private void GetRootList(object sender, CommonEventArgs e)
        {
            // Login can arrive while a listing is pending; the guard drops it rather than sending
            // a second root request.
            if (upadtaing)
            {
                return;
            }
            upadtaing = true;
            ApplicationDatas.Current.RootFloder.refresh = true;
            RequestFloderData(ApplicationDatas.Current.RootFloder, ApplicationConfig.DataLimit);
            // Floder is switched to the root right after the request is sent, so the root is on
            // show while its data loads.
            Floder = ApplicationDatas.Current.RootFloder;
        }
        private void GetFloderData(object sender, CommonEventArgs e)
        {
            // A non-folder sender becomes null and is dropped by the null check in the overload
            // below.
            FloderInfo floder = sender as FloderInfo;
            GetFloderData(floder);
        }
        #endregion
        #region Tool

        private void ClickAnima(object p, bool selete)
        {
            // The sender must be a Border whose RenderTransform is a ScaleTransform; both
            // animations target that transform.
            Border border = (p as ExCommandParameter).Sender as Border;
            ScaleTransform transForm = border.RenderTransform as ScaleTransform;
            DoubleAnimation scaleXanima = new DoubleAnimation();
            DoubleAnimation scaleYanima = new DoubleAnimation();
            Storyboard story = new Storyboard();
            // Pressing shrinks X and Y to 0.95 over 0.3 s; releasing grows them back from 0.95 to
            // 1 over 0.5 s.
            if (selete)
            {
                scaleXanima.From = 1;
                scaleXanima.To = 0.95;
                scaleXanima.Duration = new Duration(TimeSpan.FromSeconds(0.3));
                scaleYanima.From = 1;
                scaleYanima.To = 0.95;
                scaleYanima.Duration = new Duration(TimeSpan.FromSeconds(0.3));
            }
            else
            {
                scaleXanima.From = 0.95;
                scaleXanima.To = 1;
                scaleXanima.Duration = new Duration(TimeSpan.FromSeconds(0.5));
                scaleYanima.From = 0.95;
                scaleYanima.To = 1;
                scaleYanima.Duration = new Duration(TimeSpan.FromSeconds(0.5));

            }
            Storyboard.SetTarget(scaleXanima, transForm);
            Storyboard.SetTargetProperty(scaleXanima, new PropertyPath(ScaleTransform.ScaleXProperty));
            Storyboard.SetTarget(scaleYanima, transForm);
            Storyboard.SetTargetProperty(scaleYanima, new PropertyPath(ScaleTransform.ScaleYProperty));
            story.Children.Add(scaleXanima);
            story.Children.Add(scaleYanima);
            story.Begin();
        }
        /// <summary>
        /// Does nothing for a null file. Callers pass one file, which becomes a one-item list.
        /// </summary>
        private void ShareToFriend(SdFileInfo info)
        {
            if (info != null)
            {
                List<SdFileInfo> fileList = new List<SdFileInfo>();
                fileList.Add(info);
                // The list goes into phone application state under "Accessorylist", where the
                // message view can read it after navigation.
                PhoneApplicationService.Current.State["Accessorylist"] = fileList;
                EventDispatcher.FireEvent(null, SkyDriveCore.Event.SkyDriveEvent.FriendList, new CommonEventArgs());
                // The friend list is requested before navigating, so the request is already on its
                // way when WriteMsgView opens.
                EventDispatcher.NavigationEvent(null, new CommonEventArgs(BaseEventKeys.NavigateKey, NavigaitonEventKeys.WriteMsgView));
            }
        }
        /// <summary>
        /// The top folder of an area (its aid, cid "0") as the root listing holds it; null while the
        /// root has not been listed.
        /// </summary>
        private FloderInfo GetAreaFloder(string aid)
        {
            if (ApplicationDatas.Current.RootFloder.Files == null)
            {
                return null;
            }
            return ApplicationDatas.Current.RootFloder.Files.FirstOrDefault(x => x is FloderInfo && (x as FloderInfo).TypeId == aid && x.Id == "0") as FloderInfo;
        }
        private void GetFloderData(FloderInfo info)
        {
            // Area taps reach here with null before the root is listed, and then nothing happens.
            if (info == null)
            {
                return;
            }
            // A folder with this exact name opens the sync box view instead of a listing.
            if (info.Name == "我的同步")
            {
                SyncBoxTapd(null);
                return;
            }
            // Floder is switched before any data arrives, so the view shows the folder at once,
            // empty or cached.
            Floder = info;
            // A folder whose Files are already loaded is shown from cache with no request; use
            // Refresh to reload it.
            if (info.Files == null)
            {
                // The first page is requested on a background thread, while the loading popup is
                // shown on this one. UpdataFloderData closes the popup.
                AppUtil.BackgroundAsyn(delegate()
                {
                    RequestFloderData(info, ApplicationConfig.DataLimit);
                });
                PopupUtil.Instance.ShowMessageLoading(SkyDriveCore.AppFarm.StringResource.GetDataing);
            }
        }

        #endregion


        public void StartEventAccept()
        {
            // StopEventAccept runs first, so a repeated call starts again from a state where every
            // handler has been removed.
            StopEventAccept();
            EventDispatcher.RegisterHandler(SkyDriveCore.Event.SkyDriveEvent.RootFolderUpdata, UpdataFolderList);
            EventDispatcher.RegisterHandler(CoreEventKeys.FileListComplete, GetListComplete);
            EventDispatcher.RegisterHandler(CoreEventKeys.EditList, EditListFile);
            EventDispatcher.RegisterHandler(CoreEventKeys.FolderDestroySuccessful, NotifyDeleteFolder);
            EventDispatcher.RegisterHandler(CoreEventKeys.FileDestroySuccessful, NotifyDeleteFile);
            EventDispatcher.RegisterHandler(CoreEventKeys.UpdataFloderData, UpdataFloderData);
            EventDispatcher.RegisterHandler(CoreEventKeys.DownloadComplete, DownloadComplete);
            EventDispatcher.RegisterHandler(CoreEventKeys.UploadComplete, UploadComplete);
            EventDispatcher.RegisterHandler(CoreEventKeys.SaveFileShare, SaveFileShare);
            EventDispatcher.RegisterHandler(CoreEventKeys.GobackReadData, GobackReadData);
            EventDispatcher.RegisterHandler(CoreEventKeys.RequestFileListData, RequestFileListData);
            EventDispatcher.RegisterHandler(CoreEventKeys.DownloadImageComplete, DownloadImageComplete);
            EventDispatcher.RegisterHandler(CoreEventKeys.SaveFloderShare, SaveFloderShare);
            EventDispatcher.RegisterHandler(CoreEventKeys.DeleteDownLoadedFile, DeleteDownLoadedFile);
            EventDispatcher.RegisterHandler(SkyDriveCore.Event.SkyDriveEvent.RefreshSkyDriveData, RefreshSkyDriveData);
            EventDispatcher.RegisterHandler(CoreEventKeys.SendEmailClick, SendEmailClick);
            EventDispatcher.RegisterHandler(CoreEventKeys.SendSmsClick, SendSmsClick);
            EventDispatcher.RegisterHandler(CoreEventKeys.ViewImageClick, ViewImageClick);
            // A successful login triggers the root listing through GetRootList.
            EventDispatcher.RegisterHandler(CoreEventKeys.LoginSucced, GetRootList);
            EventDispatcher.RegisterHandler(CoreEventKeys.ShareToFriend, ShareToFriend);
            EventDispatcher.RegisterHandler(CoreEventKeys.GetFloderData, GetFloderData);
        }
        public void StopEventAccept()
        {
            // Removes the same handlers StartEventAccept adds; any handler added there has to be
            // added here too, or it stays registered.
            EventDispatcher.UnRegisterHandler(SkyDriveCore.Event.SkyDriveEvent.RootFolderUpdata, UpdataFolderList);
            EventDispatcher.UnRegisterHandler(CoreEventKeys.FileListComplete, GetListComplete);
            EventDispatcher.UnRegisterHandler(CoreEventKeys.EditList, EditListFile);
            EventDispatcher.UnRegisterHandler(CoreEventKeys.FolderDestroySuccessful, NotifyDeleteFolder);
            EventDispatcher.UnRegisterHandler(CoreEventKeys.FileDestroySuccessful, NotifyDeleteFile);
            EventDispatcher.UnRegisterHandler(CoreEventKeys.UpdataFloderData, UpdataFloderData);
            EventDispatcher.UnRegisterHandler(CoreEventKeys.DownloadComplete, DownloadComplete);
            EventDispatcher.UnRegisterHandler(CoreEventKeys.UploadComplete, UploadComplete);
            EventDispatcher.UnRegisterHandler(CoreEventKeys.SaveFileShare, SaveFileShare);
            EventDispatcher.UnRegisterHandler(CoreEventKeys.GobackReadData, GobackReadData);
            EventDispatcher.UnRegisterHandler(CoreEventKeys.RequestFileListData, RequestFileListData);
            EventDispatcher.UnRegisterHandler(CoreEventKeys.DownloadImageComplete, DownloadImageComplete);
            EventDispatcher.UnRegisterHandler(CoreEventKeys.SaveFloderShare, SaveFloderShare);
            EventDispatcher.UnRegisterHandler(CoreEventKeys.DeleteDownLoadedFile, DeleteDownLoadedFile);
            EventDispatcher.UnRegisterHandler(SkyDriveCore.Event.SkyDriveEvent.RefreshSkyDriveData, RefreshSkyDriveData);
            EventDispatcher.UnRegisterHandler(CoreEventKeys.SendEmailClick, SendEmailClick);
            EventDispatcher.UnRegisterHandler(CoreEventKeys.SendSmsClick, SendSmsClick);
            EventDispatcher.UnRegisterHandler(CoreEventKeys.ViewImageClick, ViewImageClick);
            EventDispatcher.UnRegisterHandler(CoreEventKeys.LoginSucced, GetRootList);
            EventDispatcher.UnRegisterHandler(CoreEventKeys.ShareToFriend, ShareToFriend);
            EventDispatcher.UnRegisterHandler(CoreEventKeys.GetFloderData, GetFloderData);

        }


        public void RegisterFloderCommand()
        {
            // Creates the folder, area-tap, navigation and shared item commands; calling it again
            // replaces them with new command objects.
            GetFolderList = new ActionCommand<object>((p) => FolderList(p));
            RenameFolder = new ActionCommand<Object>((p) => FolderRename(p));
            CreateFolder = new ActionCommand<Object>((p) => FolderCreate(p));
            DeleteFolder = new ActionCommand<Object>((p) => FolderDelete(p));
            ShareFolder = new ActionCommand<Object>((p) => FolderShare(p));
            MoveFolder = new ActionCommand<Object>((p) => FolderMove(p));
            MyFilesTap = new ActionCommand<Object>((p) => MyFilesTapd(p));
            MyDoumentTap = new ActionCommand<Object>((p) => MyDoumentTapd(p));
            MyAlbumTap = new ActionCommand<Object>((p) => MyAlbumTapd(p));
            MyMusicTap = new ActionCommand<Object>((p) => MyMusicTapd(p));
            MyVideoTap = new ActionCommand<Object>((p) => MyVideoTapd(p));
            SyncBoxTap = new ActionCommand<Object>((p) => SyncBoxTapd(p));
            // ViewImage passes the command's Parameter as the sender and null event args, reusing
            // the ViewImageClick event handler.
            ViewImage = new ActionCommand<Object>((p) => ViewImageClick((p as ExCommandParameter).Parameter, null));
            RefreshListData = new ActionCommand<object>((p) => Refresh(p));
            Back = new ActionCommand<object>((p) => GoBack(p));
            MoreData = new ActionCommand<object>((p) => GetMoreData(p));
            DeleteCommand = new ActionCommand<object>((p) => DeleteItem(p));
            ShareToFriendCommand = new ActionCommand<object>((p) => ShareToFriend(p));
        }
        public void RegisterFileCommand()
        {
            // Creates the file, sharing and recycle-bin commands, including ItemTap, which handles
            // both folders and files.
            ItemTap = new ActionCommand<object>((p) => ItemTaped(p));
            ShareEmail = new ActionCommand<object>((p) => ShareEmailed(p));
            ShareSms = new ActionCommand<Object>((p) => ShareSmsed(p));
            GetFileList = new ActionCommand<Object>((p) => FilerList(p));
            UpdataFile = new ActionCommand<Object>((p) => FilerUpdata(p));
            DownloadFile = new ActionCommand<Object>((p) => FilerDownload(p));
            UploadFile = new ActionCommand<Object>((p) => FilerUpload(p));
            DeleteFile = new ActionCommand<Object>((p) => FilerDelete(p));
            MoveFile = new ActionCommand<Object>((p) => FilerMove(p));
            CopyFile = new ActionCommand<Object>((p) => FilerCopy(p));
            ShareFile = new ActionCommand<Object>((p) => FilerShare(p));
            RenewFile = new ActionCommand<Object>((p) => FilerRenew(p));
            SearchFile = new ActionCommand<Object>((p) => FilerSearch(p));
            GetRecycleBin = new ActionCommand<object>((p) => RecycleBin(p));
            Revert = new ActionCommand<object>((p) => FileRevert(p));
            PurgeRecycleBin = new ActionCommand<object>((p) => Purge(p));
            DeleteUnion = new ActionCommand<object>((p) => Union(p));
        }
        public FolderViewModel()
        {
            // Handlers are registered before the commands are created, so events are accepted from
            // construction on.
            StartEventAccept();
            RegisterFloderCommand();
            RegisterFileCommand();
        }
    }
}
