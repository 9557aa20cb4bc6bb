/*
 * Turns the replies to the cloud-drive protocol's folder, file, download, share, search and
 * recycle-bin requests into changes to the app's shared folder tree and lists. It also shows the
 * tips that go with them. Each private handler is bound to one dispatcher key in StartEventAccept
 * and removed again in StopEventAccept. Most handlers read the protocol reply from the event
 * arguments under BaseEventKeys.Protocol and take the affected folder or file from the sender.
 * Several handlers also start follow-up requests or events: another file list, a download, an
 * image fetch or a navigation. Folder and file objects are linked through ParentFloder and each
 * folder's Files collection, and the handlers keep both sides of that link in step.
 */
using ProjectBase.Event;
using SkyDriveCore.AppFarm;
using SkyDriveCore.Event;
using ProjectCore.Event;
using ProjectCore.Util;
using ProjectCore.Model;
using ProjectCore.Protocol.SkyDriveProtocol.Plugin;
using ProjectCore.Protocol.SkyDriveProtocol.File;
using ProjectBase.Util;
using System.Collections.Generic;
using ProjectCore.Protocol.SkyDriveProtocol.Folder;
using System.Collections.ObjectModel;
using System.Linq;
using Microsoft.Phone.Tasks;
using System.Threading;
using ProjectBase.extension;
using ProjectCore.Config;
using ProjectCore.Protocol;

namespace SkyDriveCore.Manage
{
    /// <summary>
    /// A single shared instance, created by the static constructor and reached through Current,
    /// which handles protocol replies only while StartEventAccept is in effect.
    /// </summary>
    public class FileManage : ManageBase
    {
        /// <summary>
        /// 单例
        /// </summary>
        public static FileManage Current { get; set; }
        /// <summary>
        /// Runs once before first use and creates the instance only if Current is still null, so a
        /// value assigned earlier is kept.
        /// </summary>
        static FileManage()
        {
            Current = Current ?? new FileManage();
        }

        /// <summary>
        /// Maps a lowercase file extension without its dot to a packaged icon path. It is filled
        /// once by the constructor and read by AnalysFileList when a file has no icon of its own.
        /// </summary>
        Dictionary<string, string> fileType = new Dictionary<string, string>();

        private FileManage()
        {
            // The dictionary is built here, and each key is added once; Dictionary.Add would throw
            // if the same key were added twice, so the map must be filled only one time per
            // instance.
            InitFileTypeDictionary();
        }

        #region 事件

        /// <summary>
        /// 文件夹列表
        /// </summary>
        /// <param name="e">FolderResponse===>folderresponse</param>
        private void AnalysisFolderList(object sender, CommonEventArgs e)
        {
            if (e == null)
            {
                return;
            }
            // The error check comes before the null check on purpose: a reply with an error shows
            // that text, while a missing reply or one without data returns silently.
            FolderResponse response = e.Get<FolderResponse>(BaseEventKeys.Protocol);
            if (response != null && !string.IsNullOrEmpty(response.error))
            {
                PopupUtil.Instance.ShowTip(response.error, 0.9, 3000);
                return;
            }
            if (response == null || response.data == null)
            {
                return;
            }
            // Top-level folders are collected here and become the root's new list, replacing the
            // old one completely rather than merging with it.
            ObservableCollection<FileInfoBase<FloderInfo>> tempfloder = new ObservableCollection<FileInfoBase<FloderInfo>>();
            foreach (var info in response.data)
            {
                // A ParentId of "0" marks a folder that sits directly under the root.
                if(info.ParentId=="0")
                {
                    tempfloder.Add(info);
                    info.ParentFloder = ApplicationDatas.Current.RootFloder;
                }
                else
                {
                    var floders= response.data;
                    // The parent is looked up in the whole reply, not only among folders already
                    // handled, so the order of the items does not matter. For example, A (Id 1,
                    // ParentId 0) and B (Id 2, ParentId 1) give root → A → B whichever comes
                    // first. A folder whose parent is not in the reply is left out of the tree.
                    var finfo = floders.FirstOrDefault(x => x.Id == info.ParentId);
                    if(finfo!=null)
                    {
                        // Files is created only when a folder gets its first child, so a folder
                        // with no children keeps whatever value ChangeToFloder gave it.
                        if (finfo.Files == null)
                        {
                            finfo.Files = new ObservableCollection<FileInfoBase<FloderInfo>>();
                        }
                        finfo.Files.Add(info);
                        info.ParentFloder = finfo;
                    }
                }
            }
            ApplicationDatas.Current.RootFloder.Files = tempfloder;
            // The event is raised with a fresh argument object and no sender, after the root list
            // has been swapped in.
            EventDispatcher.FireEvent(SkyDriveEvent.RootFolderUpdata, new CommonEventArgs());
        }

        private void GetRootList(object sender, CommonEventArgs e)
        {
        }

        /// <summary>
        /// 修改文件夹
        /// </summary>
        private void FolderUpdata(object sender, CommonEventArgs e)
        {

            if (e == null)
            {
                return;
            }

            UpdataFolderResponse response = e.Get<UpdataFolderResponse>(BaseEventKeys.Protocol);
            // A reply without a parent_id is ignored altogether, and that includes a rename.
            if (response == null || response.data == null || string.IsNullOrEmpty(response.data.parent_id))
            {
                return;
            }
            // The sender is the folder the update was made for; its Id decides between rename and
            // create below.
            FloderInfo fileinfo = sender as FloderInfo;
            if (fileinfo == null)
            {
                return;
            }

            FloderInfo floderinfo = response.data.ChangeToFloder();
            // A rename (the reply is for the folder that sent the request) copies only the name.
            // A created folder, sent without an id, is added from the reply to its parent's list.
            if (fileinfo.Id == floderinfo.Id)
            {
                fileinfo.Name = floderinfo.Name;
            }
            else if (fileinfo.ParentFloder != null)
            {
                floderinfo.ParentFloder = fileinfo.ParentFloder;
                fileinfo.ParentFloder.Files.Add(floderinfo);
            }
        }


        /// <summary>
        /// 移动文件夹
        /// </summary>
        private void FolderMove(object sender, CommonEventArgs e)
        {
            if (e == null)
            {
                return;
            }

            MoveFolderResponse response = e.Get<MoveFolderResponse>(BaseEventKeys.Protocol);
            if (response == null)
            {
                return;
            }
            // A failed move shows the server's text or, if there is none, the default move-failure
            // text. The folder stays in its list in both cases.
            if (response.state == false)
            {
                if (string.IsNullOrEmpty(response.error))
                {
                    PopupUtil.Instance.ShowTip(StringResource.MoveFail, 0.9, 3000);
                }
                else
                {
                    PopupUtil.Instance.ShowTip(response.error, 0.9, 3000);
                }
            }
            else
            {
                // The success tip is shown before the sender is checked, so it appears even when
                // the sender is not a folder.
                PopupUtil.Instance.ShowTip(StringResource.MoveSucces, 0.9, 3000);
                FloderInfo info = sender as FloderInfo;
                if (info == null)
                {
                    return;
                }
                if (info.ParentFloder != null)
                {
                    // Taking the folder out of its old parent's list is all this handler does for
                    // a move. The folder is not added to a new parent here.
                    info.ParentFloder.Files.Remove(info);
                }
            }
        }

        /// <summary>
        /// 删除文件夹
        /// </summary>
        private void FolderDelete(object sender, CommonEventArgs e)
        {
            // The folder already left its parent's list when the request was fired; only the tip
            // is left to show, as for a file.
            ShowDeleteTip(e == null ? null : e.Get<DestroyFolderResponse>(BaseEventKeys.Protocol));
        }

        /// <summary>
        /// The delete tips: the server's error, or the default failure text, or success (succes,
        /// else DelSucces). Returns true on success.
        /// </summary>
        private bool ShowDeleteTip(ProjectCore.Protocol.ResponseBase response, string succes = null)
        {
            // A missing reply shows nothing and counts as a failure, so callers leave their lists
            // untouched.
            if (response == null)
            {
                return false;
            }
            if (response.state == false)
            {
                // With state false and an empty error, for example, the tip reads DelFail; with
                // state false and an error of "x", it reads "x".
                PopupUtil.Instance.ShowTip(string.IsNullOrEmpty(response.error) ? StringResource.DelFail : response.error, 0.9, 3000);
                return false;
            }
            PopupUtil.Instance.ShowTip(succes ?? StringResource.DelSucces, 0.9, 3000);
            return true;
        }

        /// <summary>
        /// 分享文件夹
        /// </summary>
        private void FolderShare(object sender, CommonEventArgs e)
        {
            if (e == null)
            {
                return;
            }
            FloderInfo info = sender as FloderInfo;
            ShareFolderResponse response = e.Get<ShareFolderResponse>(BaseEventKeys.Protocol);
            // Both the reply and the folder are needed, because the share link is built from the
            // folder's own name and pick_code.
            if (response == null || info == null)
            {
                return;
            }
            if (string.IsNullOrEmpty(response.error) == false)
            {
                PopupUtil.Instance.ShowTip(response.error, 0.9, 3000);
                return;
            }
            else
            {
                // The share page opens only the first time; FloderShare is tested before it is
                // set, so a later successful share of the same folder only keeps the flag true.
                if (info.FloderShare == false)
                {
                    // The share link is the fixed site address followed by the folder's pick_code.
                    var sharedata = new ShareDataInfo() { ShareName = info.Name, ShareUrl = "http://netdisk.example/" + info.pick_code };
                    EventDispatcher.NavigationEvent(sharedata, new CommonEventArgs(BaseEventKeys.NavigateKey, NavigaitonEventKeys.ShareFile));
                }
                info.FloderShare = true;
            }
        }

        private void FolderSearchList(object sender, CommonEventArgs e)
        {
            if (e == null)
            {
                return;
            }
            FolderSearchResponse response = e.Get<FolderSearchResponse>(BaseEventKeys.Protocol);
            // A missing reply, state false or a missing data part all show the same fixed tip, and
            // no list is requested.
            if (response == null || response.state == false || response.data == null)
            {
                PopupUtil.Instance.ShowTip("未收到分享文件", 0.9, 3000);
                return;
            }
            // The reply names the folder to open in bingo_cid. Its contents are asked for as a
            // normal file list from the first page, up to ApplicationConfig.DataLimit items.
            FileListRequest request = new FileListRequest();
            request.aid = "1";
            request.cid = response.data.bingo_cid;

            request.source = ApplicationDatas.Current.UserInfo.resource;
            request.user_id = ApplicationDatas.Current.UserInfo.user_id;
            request.offset = 0;
            request.limit = ApplicationConfig.DataLimit;
            // The loading message goes up before the request is fired.
            PopupUtil.Instance.ShowMessageLoading(StringResource.GetDataing);
            // The original sender is passed on with the request, so the list reply can be tied to
            // the same object.
            EventDispatcher.FireEvent(sender, CoreEventKeys.FileList, new CommonEventArgs(BaseEventKeys.Protocol, request));
        }
        #endregion

        #region

        /// <summary>
        /// 访问文件
        /// </summary>
        private void CheckUrl(object sender, CommonEventArgs e)
        {
            if (e == null)
            {
                return;
            }
            // The file id is read from the arguments under CoreConfig.DownloadId, and an empty id
            // stops here with no request sent.
            string fileid = e.Get<string>(CoreConfig.DownloadId);
            if (string.IsNullOrEmpty(fileid))
            {
                return;
            }
            DownLoadRequest request = new DownLoadRequest();
            request.file_id = fileid;
            request.source = ApplicationDatas.Current.UserInfo.resource;
            request.user_id = ApplicationDatas.Current.UserInfo.user_id;
            // The download-address request is fired with the same sender. FileDownload below
            // branches on the sender's type, which is how a DownLoadItem asking to check its URL
            // gets its answer as CheckDownloadUrlComplete.
            EventDispatcher.FireEvent(sender, CoreEventKeys.FileDownload, new CommonEventArgs(BaseEventKeys.Protocol, request));
        }

        /// <summary>
        /// 文件列表
        /// </summary>
        private void FileList(object sender, CommonEventArgs e)
        {
            if (e == null)
            {
                return;
            }
            FileListResponse resposne = e.Get<FileListResponse>(BaseEventKeys.Protocol);
            FloderInfo parent = sender as FloderInfo;
            // The sender must be the folder whose contents were asked for, because each parsed
            // item is linked to it.
            if (resposne == null || resposne.data == null || parent == null)
            {
                return;
            }
            ObservableCollection<FileInfoBase<FloderInfo>> filelist = null;

            // Parsing runs off the UI thread, because AnalysFileList pauses after every item. The
            // folder's bound collection is changed only inside ExecuteOnUI.
            AppUtil.BackgroundAsyn(() =>
                {
                    AnalysFileList(resposne.data, parent, out filelist);
                    AppUtil.ExecuteOnUI(() =>
                        {
                            // Files is created first so that AddRange has a collection to append
                            // to on the first page.
                            if (parent.Files == null)
                            {
                                parent.Files = new ObservableCollection<FileInfoBase<FloderInfo>>();
                            }
                            // A folder marked for refresh gets the new page as its whole list and
                            // the mark is cleared. Without the mark, the page is added after the
                            // items already shown, which is how later pages accumulate.
                            if (parent.refresh)
                            {
                                parent.Files = filelist;
                                parent.refresh = false;
                            }
                            else
                            {
                                parent.Files.AddRange(filelist);
                            }
                            // Listeners are told only after the list has been updated on the UI
                            // thread.
                            EventDispatcher.FireEvent(parent, CoreEventKeys.UpdataFloderData, null);
                        });
                });
        }

        /// <summary>
        /// 修改文件信息
        /// </summary>
        private void FileUpdata(object sender, CommonEventArgs e)
        {
            if (e == null)
            {
                return;
            }
            UpdataResponse response = e.Get<UpdataResponse>(BaseEventKeys.Protocol);
            if (response == null || response.data == null)
            {
                return;
            }
            SdFileInfo file = sender as SdFileInfo;
            if (file == null)
            {
                return;
            }
            // The name and description are copied from the reply onto the sender file; no other
            // fields change.
            file.Name = response.data.Name;
            file.file_description = response.data.file_description;
        }

        /// <summary>
        /// 上传
        /// </summary>
        private void FileUpload(object sender, CommonEventArgs e)
        {

        }

        /// <summary>
        /// 删除
        /// </summary>
        private void FileDelete(object sender, CommonEventArgs e)
        {
            if (e == null)
            {
                return;
            }

            DestroyResponse response = e.Get<DestroyResponse>(BaseEventKeys.Protocol);
            if (response == null)
            {
                return;
            }
            // This follows the same rules as ShowDeleteTip, but on success it also takes the file
            // out of its parent folder's list.
            if (response.state == false)
            {
                if (string.IsNullOrEmpty(response.error))
                {
                    PopupUtil.Instance.ShowTip(StringResource.DelFail, 0.9, 3000);
                }
                else
                {
                    PopupUtil.Instance.ShowTip(response.error, 0.9, 3000);
                }
            }
            else
            {
                PopupUtil.Instance.ShowTip(StringResource.DelSucces, 0.9, 3000);
                // The success tip appears even when the sender is not a file; only the list
                // removal needs the sender.
                SdFileInfo fileinfo = sender as SdFileInfo;
                if (fileinfo == null)
                {
                    return;
                }
                if (fileinfo.ParentFloder != null)
                {
                    fileinfo.ParentFloder.Files.Remove(fileinfo);
                }
            }
        }

        private void FileDownload(object sender, CommonEventArgs e)
        {

            if (e == null)
            {
                return;
            }
            DownLoadResponse response = e.Get<DownLoadResponse>(BaseEventKeys.Protocol);
            if(response == null)
            {
                return;
            }
            // Two kinds of sender are served. A drive file gets its URL stored and a new download
            // queued. A DownLoadItem only gets the URL sent back. Any other sender is ignored.
            if (sender is SdFileInfo)
            {
                SdFileInfo info = sender as SdFileInfo;
                if (info == null)
                {
                    return;
                }
                // The URL is stored on the file before the download entry copies it.
                info.Url = response.url;
                DownloadInfo downloaditem = new DownloadInfo();
                downloaditem.Id = info.Id;
                // The save and buffer paths both come from ApplicationService and are computed
                // from the file.
                downloaditem.SavePath = ApplicationService.GetFileSavePath(info);
                downloaditem.BuffingPath = ApplicationService.GetBuffingPath(info);
                downloaditem.FileName = info.Name;
                downloaditem.Url = info.Url;
                // The new download is announced with no sender; the entry travels in the arguments
                // under BaseEventKeys.Protocol.
                EventDispatcher.FireEvent(CoreEventKeys.NewDownload, new CommonEventArgs(BaseEventKeys.Protocol, downloaditem));
            }
            else if (sender is DownLoadItem)
            {
                // The URL is sent back under CoreConfig.DownloadUrl, to the same DownLoadItem that
                // asked for the check.
                EventDispatcher.FireEvent(sender, CoreEventKeys.CheckDownloadUrlComplete, new CommonEventArgs(CoreConfig.DownloadUrl, response.url));
            }
        }

        /// <summary>
        /// 加载图片完成
        /// </summary>
        private void ImageDownloadComplete(object sender, CommonEventArgs e)
        {
            if (e == null)
            {
                return;
            }
            DownLoadResponse response = e.Get<DownLoadResponse>(BaseEventKeys.Protocol);
            if (response == null)
            {
                return;
            }
            SdFileInfo info = sender as SdFileInfo;
            if (info == null)
            {
                return;
            }
            // The address reply is stored on the file and then passed on, with the file's id, as
            // the request that fetches the image itself.
            info.Url = response.url;
            var request = new ImageDownloadRequst()
            {
                id = info.Id,
                url = info.Url
            };
            EventDispatcher.FireEvent(CoreEventKeys.DownloadImage, new CommonEventArgs(BaseEventKeys.Protocol, request));
        }

        /// <summary>
        /// 分享文件
        /// </summary>
        private void FileShare(object sender, CommonEventArgs e)
        {
            if (e == null)
            {
                return;
            }
            SdFileInfo info = sender as SdFileInfo;
            ShareResponse reponse = e.Get<ShareResponse>(BaseEventKeys.Protocol);
            if (reponse == null || info == null)
            {
                return;
            }
            if (string.IsNullOrEmpty(reponse.error) == false)
            {
                PopupUtil.Instance.ShowTip(reponse.error, 0.9, 3000);
                return;
            }
            // The file link is made from the fixed site address, the file's pick_code and, after a
            // '#', the file's name.
            var sharedata = new ShareDataInfo() { ShareName = info.Name, ShareUrl = "http://netdisk.example/file/" + info.pick_code + "#"+info.Name };
            // Only an e-mail share opens a compose window. Any other kind only sets the flag, and
            // sharedata is used just for the e-mail body.
            if (info.isEmailShare == true)
            {
                EmailComposeTask task = new EmailComposeTask()
                {
                    Subject = "",
                    Body = "分享" + info.Name + "文件#Windows phone版示例网盘#" + sharedata.ShareUrl
                };
                // The compose window has an empty subject, and its body holds the file name and
                // the link.
                task.Show();
            }

            // The flag is set on every share that returns no error, after any e-mail window has
            // been opened.
            info.FileShare = true;
        }

        private void FileMove(object sender, CommonEventArgs e)
        {
            if (e == null)
            {
                return;
            }
            SdFileInfo info = sender as SdFileInfo;
            FileMoveResponse response = e.Get<FileMoveResponse>(BaseEventKeys.Protocol);
            if (response == null || info == null)
            {
                return;
            }
            // A server error shows its text and leaves the file where it is.
            if (string.IsNullOrEmpty(response.error) == false)
            {
                PopupUtil.Instance.ShowTip(response.error, 0.9, 3000);
                return;
            }
            // A moved file keeps its id and a copy gets a new one, so a reply holding the file's
            // id is a move: the file leaves its folder's list. A copied file stays.
            if (response.data != null && response.data.Exists(x => x.Id == info.Id))
            {
                PopupUtil.Instance.ShowTip(StringResource.MoveSucces, 0.9, 3000);
                if (info.ParentFloder != null)
                {
                    info.ParentFloder.Files.Remove(info);
                }
            }
            else
            {
                // A reply with no data also lands here and is reported as a copy.
                PopupUtil.Instance.ShowTip(StringResource.CopySucces, 0.9, 3000);
            }
        }

        private void FileSearch(object sender, CommonEventArgs e)
        {
            if (e == null)
            {
                return;
            }
            SdFileInfo info = sender as SdFileInfo;
            SearchResponse response = e.Get<SearchResponse>(BaseEventKeys.Protocol);
            if (response == null || info == null)
            {
                return;
            }
            if (string.IsNullOrEmpty(response.error) == false)
            {
                PopupUtil.Instance.ShowTip(response.error, 0.9, 3000);
                return;
            }
            // The results are shown as a folder named by the search text, under the folder the
            // search started from (FilerSearch set it as the file's parent), so Back returns there.
            FloderInfo floder = new FloderInfo() { Name = info.Name, ParentFloder = info.ParentFloder, Files = new ObservableCollection<FileInfoBase<FloderInfo>>() };
            foreach (var file in response.data)
            {
                // Each result is re-parented to the results folder, so later moves or deletes act
                // on that list.
                file.ParentFloder = floder;
                floder.Files.Add(file);
            }
            // The results folder is raised as the sender of GetFloderData with no arguments.
            EventDispatcher.FireEvent(floder, CoreEventKeys.GetFloderData, null);
        }

        private void FileRenew(object sender, CommonEventArgs e)
        {
            if (e == null)
            {
                return;
            }
            SdFileInfo info = sender as SdFileInfo;
            RenewResponse response = e.Get<RenewResponse>(BaseEventKeys.Protocol);
            if (response == null || info == null)
            {
                return;
            }
            if (string.IsNullOrEmpty(response.error) == false)
            {
                PopupUtil.Instance.ShowTip(response.error, 0.9, 3000);
                return;
            }
            // A renew reply without an error is reported with the copy-success text.
            PopupUtil.Instance.ShowTip(StringResource.CopySucces, 0.9, 3000);
            // The copy is shown by reloading the first page of the file's folder.
            EventDispatcher.FireEvent(info.ParentFloder, CoreEventKeys.RequestFileListData, null);
        }

        private void RecycleBin(object sender, CommonEventArgs e)
        {
            if (e == null)
            {
                return;
            }
            // This reply type comes from the RecycleBin protocol namespace.
            ProjectCore.Protocol.SkyDriveProtocol.RecycleBin.RecycleBinListResponse response = e.Get<ProjectCore.Protocol.SkyDriveProtocol.RecycleBin.RecycleBinListResponse>(BaseEventKeys.Protocol);
            if (response == null || response.data == null)
            {
                return;
            }
            // Refilled in place, because FolderViewModel's bindings hold this collection.
            ApplicationDatas.Current.RecycleBinList.Clear();
            // The list is cleared before the new data is added, so each reply replaces the whole
            // list rather than adding a page to it.
            ApplicationDatas.Current.RecycleBinList.AddRange(response.data);
        }

        private void FileRevert(object sender, CommonEventArgs e)
        {
            // A reverted item leaves the recycle-bin list.
            if (ShowDeleteTip(e == null ? null : e.Get<ProjectCore.Protocol.SkyDriveProtocol.RevertResponse>(BaseEventKeys.Protocol), StringResource.RevertSucces))
            {
                ApplicationDatas.Current.RecycleBinList.Remove(sender as SdFileInfo);
            }
        }

        private void Purge(object sender, CommonEventArgs e)
        {
            // A purged item leaves the recycle-bin list.
            if (ShowDeleteTip(e == null ? null : e.Get<ProjectCore.Protocol.SkyDriveProtocol.RecycleBin.DelResponse>(BaseEventKeys.Protocol)))
            {
                ApplicationDatas.Current.RecycleBinList.Remove(sender as SdFileInfo);
            }
        }

        private void UnionDel(object sender, CommonEventArgs e)
        {
            // DestroyAllResponse is a DestroyResponse, so the file delete handler serves it.
            FileDelete(sender, e);
        }
        #endregion

        #region
        /// <summary>
        /// 开启消息接受
        /// </summary>
        public void StartEventAccept()
        {
            // Every handler is taken off before it is put on again, so calling this more than once
            // does not stack a second registration. The key and handler pairs here must match
            // StopEventAccept's list exactly, or a handler would stay attached after Stop.
            StopEventAccept();
            // Each completion key is paired with the handler that reads its reply type.
            // DestroyAllComplete goes to UnionDel, and CheckDownloadUrl is a request that CheckUrl
            // turns into a download-address call.
            EventDispatcher.RegisterHandler(CoreEventKeys.FolderListComplete, AnalysisFolderList);
            EventDispatcher.RegisterHandler(CoreEventKeys.FolderUpdateComplete, FolderUpdata);
            EventDispatcher.RegisterHandler(CoreEventKeys.FolderMoveComplete, FolderMove);
            EventDispatcher.RegisterHandler(CoreEventKeys.FolderShareComplete, FolderShare);
            EventDispatcher.RegisterHandler(CoreEventKeys.FolderDestroySuccessful, FolderDelete);
            EventDispatcher.RegisterHandler(CoreEventKeys.FileDestroySuccessful, FileDelete);
            EventDispatcher.RegisterHandler(CoreEventKeys.FileListComplete, FileList);
            EventDispatcher.RegisterHandler(CoreEventKeys.FileUpdataComplete, FileUpdata);
            EventDispatcher.RegisterHandler(CoreEventKeys.FileUploadComplete, FileUpload);
            EventDispatcher.RegisterHandler(CoreEventKeys.FileDownloadComplete, FileDownload);
            EventDispatcher.RegisterHandler(CoreEventKeys.FileMoveComplete, FileMove);
            EventDispatcher.RegisterHandler(CoreEventKeys.FileRenewComplete, FileRenew);
            EventDispatcher.RegisterHandler(CoreEventKeys.FileSearchComplete, FileSearch);
            EventDispatcher.RegisterHandler(CoreEventKeys.FileShareComplete, FileShare);
            EventDispatcher.RegisterHandler(CoreEventKeys.DestroyAllComplete, UnionDel);
            EventDispatcher.RegisterHandler(CoreEventKeys.RecycleBinComplete, RecycleBin);
            EventDispatcher.RegisterHandler(CoreEventKeys.RecycleBinDelComplete, Purge);
            EventDispatcher.RegisterHandler(CoreEventKeys.RecycleBinRevertComplete, FileRevert);
            EventDispatcher.RegisterHandler(CoreEventKeys.ImageDownloadComplete, ImageDownloadComplete);
            EventDispatcher.RegisterHandler(CoreEventKeys.CheckDownloadUrl, CheckUrl);
            EventDispatcher.RegisterHandler(CoreEventKeys.FolderSearchComplete, FolderSearchList);
        }

        /// <summary>
        /// 结束消息接受
        /// </summary>
        public void StopEventAccept()
        {
            // The removals mirror StartEventAccept pair for pair. After this call, none of the
            // handlers in this class react to dispatcher events.
            EventDispatcher.UnRegisterHandler(CoreEventKeys.FolderListComplete, AnalysisFolderList);
            EventDispatcher.UnRegisterHandler(CoreEventKeys.FolderUpdateComplete, FolderUpdata);
            EventDispatcher.UnRegisterHandler(CoreEventKeys.FolderMoveComplete, FolderMove);
            EventDispatcher.UnRegisterHandler(CoreEventKeys.FolderShareComplete, FolderShare);
            EventDispatcher.UnRegisterHandler(CoreEventKeys.FolderDestroySuccessful, FolderDelete);
            EventDispatcher.UnRegisterHandler(CoreEventKeys.FileDestroySuccessful, FileDelete);
            EventDispatcher.UnRegisterHandler(CoreEventKeys.FileListComplete, FileList);
            EventDispatcher.UnRegisterHandler(CoreEventKeys.FileUpdataComplete, FileUpdata);
            EventDispatcher.UnRegisterHandler(CoreEventKeys.FileUploadComplete, FileUpload);
            EventDispatcher.UnRegisterHandler(CoreEventKeys.FileDownloadComplete, FileDownload);
            EventDispatcher.UnRegisterHandler(CoreEventKeys.FileMoveComplete, FileMove);
            EventDispatcher.UnRegisterHandler(CoreEventKeys.FileRenewComplete, FileRenew);
            EventDispatcher.UnRegisterHandler(CoreEventKeys.FileSearchComplete, FileSearch);
            EventDispatcher.UnRegisterHandler(CoreEventKeys.FileShareComplete, FileShare);
            EventDispatcher.UnRegisterHandler(CoreEventKeys.DestroyAllComplete, UnionDel);
            EventDispatcher.UnRegisterHandler(CoreEventKeys.RecycleBinComplete, RecycleBin);
            EventDispatcher.UnRegisterHandler(CoreEventKeys.RecycleBinDelComplete, Purge);
            EventDispatcher.UnRegisterHandler(CoreEventKeys.RecycleBinRevertComplete, FileRevert);
            EventDispatcher.UnRegisterHandler(CoreEventKeys.ImageDownloadComplete, ImageDownloadComplete);
            EventDispatcher.UnRegisterHandler(CoreEventKeys.CheckDownloadUrl, CheckUrl);
            EventDispatcher.UnRegisterHandler(CoreEventKeys.FolderSearchComplete, FolderSearchList);
        }
        #endregion

        #region

        private void InitFileTypeDictionary()
        {
            // Keys are case-sensitive, so "JPG" would not match "jpg" and would get the not-found
            // icon. Some icons are shared: doc and docx, xls and xlsx, ppt and pptx, and rm and
            // rmvb.
            fileType.Add("avi", "/PicSource/FileTypeIcon/icon_avi.png");
            fileType.Add("bmp", "/PicSource/FileTypeIcon/icon_bmp.png");
            fileType.Add("doc", "/PicSource/FileTypeIcon/icon_doc.png");
            fileType.Add("docx", "/PicSource/FileTypeIcon/icon_doc.png");
            fileType.Add("eps", "/PicSource/FileTypeIcon/icon_eps.png");
            fileType.Add("exe", "/PicSource/FileTypeIcon/icon_exe.png");
            fileType.Add("xls", "/PicSource/FileTypeIcon/icon_exl.png");
            fileType.Add("xlsx", "/PicSource/FileTypeIcon/icon_exl.png");
            fileType.Add("fla", "/PicSource/FileTypeIcon/icon_fla.png");
            fileType.Add("html", "/PicSource/FileTypeIcon/icon_html.png");
            fileType.Add("jpg", "/PicSource/FileTypeIcon/icon_jpg.png");
            fileType.Add("mov", "/PicSource/FileTypeIcon/icon_mov.png");
            fileType.Add("mp3", "/PicSource/FileTypeIcon/icon_mp3.png");
            fileType.Add("mp4", "/PicSource/FileTypeIcon/icon_mp4.png");
            fileType.Add("pdf", "/PicSource/FileTypeIcon/icon_pdf.png");
            fileType.Add("png", "/PicSource/FileTypeIcon/icon_png.png");
            fileType.Add("ppt", "/PicSource/FileTypeIcon/icon_ppt.png");
            fileType.Add("pptx", "/PicSource/FileTypeIcon/icon_ppt.png");
            fileType.Add("psd", "/PicSource/FileTypeIcon/icon_psd.png");
            fileType.Add("rar", "/PicSource/FileTypeIcon/icon_rar.png");
            fileType.Add("txt", "/PicSource/FileTypeIcon/icon_txt.png");
            fileType.Add("wmv", "/PicSource/FileTypeIcon/icon_wmv.png");
            fileType.Add("zip", "/PicSource/FileTypeIcon/icon_zip.png");
            fileType.Add("gif", "/PicSource/FileTypeIcon/icon_gif.png");
            fileType.Add("ai", "/PicSource/FileTypeIcon/icon_ai.png");
            fileType.Add("rm", "/PicSource/FileTypeIcon/icon_rm.png");
            fileType.Add("rmvb", "/PicSource/FileTypeIcon/icon_rm.png");
            fileType.Add("asp", "/PicSource/FileTypeIcon/icon_asp.png");
            fileType.Add("php", "/PicSource/FileTypeIcon/icon_php.png");
            fileType.Add("wma", "/PicSource/FileTypeIcon/wma.png");
            fileType.Add("iso", "/PicSource/FileTypeIcon/icon_iso.png");
            fileType.Add("flv", "/PicSource/FileTypeIcon/icon_flv.png");
            fileType.Add("chm", "/PicSource/FileTypeIcon/icon_chm.png");
            fileType.Add("code", "/PicSource/FileTypeIcon/icon_code.png");
            fileType.Add("cpp", "/PicSource/FileTypeIcon/icon_cpp.png");
            fileType.Add("css", "/PicSource/FileTypeIcon/icon_css.png");
            fileType.Add("dmg", "/PicSource/FileTypeIcon/icon_dmg.png");
            fileType.Add("img", "/PicSource/FileTypeIcon/icon_img.png");
            fileType.Add("js", "/PicSource/FileTypeIcon/js.png");
            fileType.Add("log", "/PicSource/FileTypeIcon/icon_log.png");
            fileType.Add("tpl", "/PicSource/FileTypeIcon/icon_tpl.png");
            fileType.Add("xml", "/PicSource/FileTypeIcon/icon_xml.png");

        }


        /// <summary>
        /// Turns one page of list items into folder and file objects, each linked to parent. The
        /// result comes back through an out collection.
        /// </summary>
        private void AnalysFileList(ObservableCollection<CategoryInfo> source, FloderInfo parent, out ObservableCollection<FileInfoBase<FloderInfo>> files)
        {
            // The out collection is created before the null check, so a null source still returns
            // an empty collection rather than null.
            files = new ObservableCollection<FileInfoBase<FloderInfo>>();
            if (source == null)
            {
                return;
            }
            foreach (var info in source)
            {
                // An item with type 0 becomes a folder; every other type value becomes a file.
                if (info.type == 0)
                {
                    //文件夹
                    FloderInfo floder = info.ChangeToFloder();
                    floder.ParentFloder = parent;
                    // Folders get both the parent object and its Id; files further down get only
                    // ParentFloder.
                    floder.ParentId = parent.Id;
                    // A handful of fixed folder names get their own icons. Any other folder gets
                    // the plain folder icon, which is also the icon used for one of the named
                    // folders.
                    if(floder.Name=="我的同步")
                    {
                        floder.IconUrl = "/PicSource/FileTypeIcon/icon_sync.png";
                    }
                    else if (floder.Name == "我的文档")
                    {
                        floder.IconUrl = "/PicSource/FileTypeIcon/icon_file.png";
                    }
                    else if (floder.Name == "我的相册")
                    {
                        floder.IconUrl = "/PicSource/FileTypeIcon/icon_pic.png";
                    }
                    else if (floder.Name == "我的视频")
                    {
                        floder.IconUrl = "/PicSource/FileTypeIcon/icon_vedio.png";
                    }
                    else if (floder.Name == "我的音乐")
                    {
                        floder.IconUrl = "/PicSource/FileTypeIcon/icon_music.png";
                    }
                    else
                    {
                        floder.IconUrl = "/PicSource/FileTypeIcon/icon_file.png";
                    }
                    files.Add(floder);
                }
                else
                {
                    SdFileInfo sdfile = info.ChangeToFile();
                    sdfile.ParentFloder = parent;
                    files.Add(sdfile);
                    // The share flag is true only when is_share is exactly "1"; any other value,
                    // null included, gives false.
                    if(sdfile.is_share=="1")
                    {
                        sdfile.FileShare = true;
                    }
                    else
                    {
                        sdfile.FileShare = false;
                    }
                    // A file with no icon of its own gets one from its extension. A file whose ico
                    // is "gif" is always reset to the gif type icon, even if it had an icon. For
                    // example, ico "pdf" with no icon gives icon_pdf.png, and ico "xyz" gives
                    // icon_nofind.png.
                    if (sdfile.IconUrl == null || sdfile.ico == "gif")
                    {
                        if (!string.IsNullOrEmpty(sdfile.ico) && fileType.ContainsKey(sdfile.ico))
                        {
                            sdfile.IconUrl = fileType[sdfile.ico];
                        }
                        else
                        {
                            sdfile.IconUrl = "/PicSource/FileTypeIcon/icon_nofind.png";
                        }
                    }
                }
                // The pause comes after every item, whatever its kind, so a page of 200 items
                // takes at least 0.6 seconds to parse. This is why FileList calls this method off
                // the UI thread.
                Thread.Sleep(3);
            }
        }

        #endregion
    }
}
