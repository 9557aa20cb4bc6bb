/*
 * Keeps the sync box's folder listings and activation state in step with server replies that
 * arrive as dispatcher events. The single shared instance handles nothing until StartEventAccept
 * registers its handlers. On login it asks for the user's sync info, and when asked for root data
 * it requests the first page of "/" with the sync root as the event sender. Each listing reply is
 * parsed on a background thread into child entries of the folder that sent the request. Those
 * entries are then added to that folder's Files on the UI thread and marked if they are already
 * downloaded.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using ProjectCore.Event;
using ProjectBase.Event;
using ProjectCore.Protocol.Sync;
using ProjectBase.Util;
using ProjectCore.Util;
using ProjectCore.Config;
using SkyDriveCore.AppFarm;
using SkyDriveCore.Event;
using ProjectCore.Model;
using ProjectBase.extension;

namespace SkyDriveCore.Manage
{
    public class SyncFileManage
    {
        /// <summary>
        /// 同步盘数据管理
        /// </summary>
        private SyncFileManage()
        {
        }

        /// <summary>
        /// Guards the one-time creation of the shared instance in Current.
        /// </summary>
        private static object _lockHelper = new object();
        private static SyncFileManage instance;

        /// <summary>
        /// 同步盘实例
        /// </summary>
        public static SyncFileManage Current
        {
            get
            {
                // The outer check skips the lock once the instance exists. The inner check stops
                // two threads that both saw null from each creating an instance.
                if (instance == null)
                {
                    lock (_lockHelper)
                    {
                        if (instance == null)
                        {
                            instance = new SyncFileManage();
                        }
                    }
                }
                return instance;
            }
        }

        /// <summary>
        /// 解析同步盘文件List结果
        /// </summary>
        private void AnalysisSyncList(object sender, CommonEventArgs e)
        {
            // The loading popup is stopped before any early return, so every reply clears the
            // indicator that GetRootFileList shows, even a reply that is then discarded.
            PopupUtil.Instance.Stop();

            if (e == null)
                return;

            // The sender is taken as the folder whose listing was requested; its Files and Total
            // receive the parsed rows.
            var fileInfo = sender as SyncFileInfo;
            if (fileInfo == null)
                return;

            // On a network error the folder's existing rows are kept, and a null Files becomes an
            // empty collection.
            if (!String.IsNullOrEmpty(e.Get<string>(CoreConfig.NetErr)))
            {
                PopupUtil.Instance.ShowTip(CoreConfig.NETWORKERROR);
                if (fileInfo.Files == null)
                    fileInfo.Files = new ObservableCollection<SyncFileInfo>();
                return;
            }

            // Any reply without a network error marks the box as activated before the body is
            // parsed. A 901 reply below clears it again, with the folder's Refresh flag.
            ApplicationDatas.Current.Setting.IsActivatedSyncBox = true;
            // Parsing runs off the UI thread, and the folder's Files is changed only inside
            // ExecuteOnUI below.
            AppUtil.BackgroundAsyn(() =>
            {
                SyncFileListResponse response = e.Get<SyncFileListResponse>(BaseEventKeys.Protocol);
                if (response == null || response.fields == null || response.list == null || !String.IsNullOrEmpty(response.errmsg))
                {
                    if (response == null || response.errno == "901")
                    {
                        ApplicationDatas.Current.Setting.IsActivatedSyncBox = false;
                        fileInfo.Refresh = false;
                        PopupUtil.Instance.ShowTip(StringResource.SyncBoxNotActivate);
                        return;
                    }
                    // A reply with no fields or list and no errmsg, that is not a 901, ends here
                    // without a tip and leaves Files unchanged.
                    if (!String.IsNullOrEmpty(response.errmsg))
                    {
                        PopupUtil.Instance.ShowTip(response.errmsg);
                    }
                    return;
                }
                // Total is the server's reported count, which can differ from the number of rows
                // in this page.
                fileInfo.Total = response.total;
                ObservableCollection<SyncFileInfo> list = new ObservableCollection<SyncFileInfo>();
                // Rows are positional, so each field is looked up by its column. For fields
                // ["id","cname","size"], index[1]=1, index[3]=0 and index[5]=2, and every other
                // slot is -1, so that value becomes "" (Size_L 0).
                int[] index = GetOrder(response.fields);
                foreach (var f in response.list)
                {
                    var file = new SyncFileInfo();
                    file.ParentFloderPath = index[0] == -1 ? "" : f[index[0]];
                    file.Name = index[1] == -1 ? "" : f[index[1]];
                    file.Type = index[2] == -1 ? "" : f[index[2]];
                    file.Id = index[3] == -1 ? "" : f[index[3]];
                    file.Url = index[4] == -1 ? "" : f[index[4]];
                    file.Size_L = index[5] == -1 ? 0 : ConvertHelper.Long_GetSize(f[index[5]]);
                    file.Size_S = index[5] == -1 ? "" : ConvertHelper.GetSize(f[index[5]]);
                    file.CreateTime = index[6] == -1 ? "" : ConvertHelper.GetTime(f[index[6]]);
                    file.LastUpdataTime = index[7] == -1 ? "" : ConvertHelper.GetTime(f[index[7]]);
                    file.Version = index[8] == -1 ? "" : f[index[8]];
                    // This back-link lets DelFile remove the entry from its folder once a delete
                    // succeeds.
                    file.ParentFloder = fileInfo;
                    file.FileType = StringHelper.GetExtension(file.Name);
                    list.Add(file);
                }
                AppUtil.ExecuteOnUI(() =>
                {
                    if (fileInfo.Files == null)
                        fileInfo.Files = new ObservableCollection<SyncFileInfo>();
                    // A refresh's reply replaces the rows shown; a next page's reply is appended.
                    if (fileInfo.Refresh)
                    {
                        PopupUtil.Instance.ShowTip(StringResource.RefreshOk);
                        fileInfo.Refresh = false;
                        fileInfo.Files.Clear();
                    }
                    fileInfo.Files.AddRange(list);
                });
                // This runs on the background thread after the UI update is queued. It changes the
                // same objects that were added to Files.
                SetDownload(list);
            });
        }

        /// <summary>
        /// 删除文件返回
        /// </summary>
        private void DelFile(object sender, CommonEventArgs e)
        {
            if (e == null)
                return;

            // Replies without a protocol response or a SyncFileInfo sender are dropped without a
            // tip.
            var response = e.Get<SyncDelResponse>(BaseEventKeys.Protocol);
            if (response == null)
                return;

            var syncFile = sender as SyncFileInfo;
            if (syncFile == null)
                return;
            if (response.res == "ok")
            {
                // An entry with no ParentFloder, such as one not created by AnalysisSyncList, only
                // gets the success tip.
                var floder = syncFile.ParentFloder;
                if (floder != null)
                {
                    floder.Files.Remove(syncFile);
                }
                PopupUtil.Instance.ShowTip(StringResource.DelSucces);
            }
            else
            {
                // The server's errmsg is appended to the failure text and may be empty.
                PopupUtil.Instance.ShowTip(StringResource.DelFail + ":" + response.errmsg);
            }
        }

        /// <summary>
        /// 请求同步盘用户信息
        /// </summary>
        private void GetUserInfo(object sender, CommonEventArgs e)
        {
            // The request carries the current user's box token and id. It is fired with a null
            // sender because its reply, handled by UserInfoComplete, only sets the global
            // activation flag.
            SyncUserInfoRequst request = new SyncUserInfoRequst();
            request.token = ApplicationDatas.Current.UserInfo.box_token;
            request.uid = ApplicationDatas.Current.UserInfo.user_id;
            EventDispatcher.FireEvent(null, CoreEventKeys.SyncUserInfo, new CommonEventArgs(BaseEventKeys.Protocol, request));
        }

        /// <summary>
        /// 请求同步盘用户信息返回
        /// </summary>
        private void UserInfoComplete(object sender, CommonEventArgs e)
        {
            SyncUserInfoResponse response = e.Get<SyncUserInfoResponse>(BaseEventKeys.Protocol);
            // A missing reply or any errmsg marks the sync box as not activated.
            if (response == null || !String.IsNullOrEmpty(response.errmsg))
            {
                ApplicationDatas.Current.Setting.IsActivatedSyncBox = false;
                return;
            }
            ApplicationDatas.Current.Setting.IsActivatedSyncBox = true;
        }

        /// <summary>
        /// 请求同步盘根目录
        /// </summary>
        private void GetRootFileList(object sender, CommonEventArgs e)
        {
            SyncFileListRequst request = new SyncFileListRequst();
            request.token = ApplicationDatas.Current.UserInfo.box_token;
            request.uid = ApplicationDatas.Current.UserInfo.user_id;
            // This asks for the first page of the root: start 0, with ApplicationConfig.DataLimit
            // rows.
            request.dir = "/";
            request.start = 0;
            request.limit = ApplicationConfig.DataLimit;
            // The root folder is the sender, so the listing reply's rows are added to
            // SyncRoot.Files.
            EventDispatcher.FireEvent(ApplicationDatas.Current.SyncRoot, CoreEventKeys.SyncFileList, new CommonEventArgs(BaseEventKeys.Protocol, request));
            // The loading popup shown here is stopped at the start of AnalysisSyncList.
            PopupUtil.Instance.ShowMessageLoading(StringResource.GetDataing);
        }

        /// <summary>
        /// 注册事件
        /// </summary>
        public void StartEventAccept()
        {
            // These five handlers are the only entry points of this class. StopEventAccept removes
            // the same five.
            EventDispatcher.RegisterHandler(CoreEventKeys.SyncUserInfoComplete, UserInfoComplete);
            EventDispatcher.RegisterHandler(CoreEventKeys.SyncFileListComplete, AnalysisSyncList);
            EventDispatcher.RegisterHandler(CoreEventKeys.SyncDeleteComplete, DelFile);
            EventDispatcher.RegisterHandler(SkyDriveEvent.LoginInit, GetUserInfo);
            EventDispatcher.RegisterHandler(SkyDriveEvent.GetSyncRootData, GetRootFileList);
        }

        /// <summary>
        /// 取消事件注册
        /// </summary>
        public void StopEventAccept()
        {
            EventDispatcher.UnRegisterHandler(CoreEventKeys.SyncUserInfoComplete, UserInfoComplete);
            EventDispatcher.UnRegisterHandler(CoreEventKeys.SyncFileListComplete, AnalysisSyncList); 
            EventDispatcher.UnRegisterHandler(CoreEventKeys.SyncDeleteComplete, DelFile);
            EventDispatcher.UnRegisterHandler(SkyDriveEvent.LoginInit, GetUserInfo);
            EventDispatcher.UnRegisterHandler(SkyDriveEvent.GetSyncRootData, GetRootFileList);
        }

        /// <summary>
        /// 解析字段位置顺序
        /// </summary>
        private int[] GetOrder(List<string> list)
        {
            // IndexOf gives -1 for an absent field. The slot order is fixed and must match the
            // index[0]..index[8] reads in AnalysisSyncList.
            return new int[9]
            {
                list.IndexOf("cdir"),list.IndexOf("cname"),list.IndexOf("type"),list.IndexOf("id")
                ,list.IndexOf("url"),list.IndexOf("size"),list.IndexOf("ctime"),list.IndexOf("mtime"),list.IndexOf("version")
            };
        }

        /// <summary>
        /// 设置任务
        /// </summary>
        private void SetDownload(ObservableCollection<SyncFileInfo> list)
        {
            foreach (SyncFileInfo file in list)
            {
                // Entries of type "d" are skipped and never marked as downloaded.
                if (file.Type == "d")
                    continue;
                // A file counts as downloaded when any completed download has the same Id. The
                // flag is only ever set to true here, never cleared.
                DownLoadItem item = ApplicationDatas.Current.DownLoadComplete.FirstOrDefault(x => x.Id == file.Id);
                if (item != null)
                    file.IsDownload = true;
            }
        }
    }
}
