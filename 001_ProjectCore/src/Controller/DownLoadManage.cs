/*
 * Keeps a queue of downloads in the shared ProjectDatas.Current.DownLoadData collection and
 * advances it through item events. Requests come either as dispatcher events, which
 * RegisterHandler routes to the Add, Remove, Start, Pause and ReDownLoad overloads, or as direct
 * calls. Start only runs an item when none is in Downloading; otherwise it marks the item Stop,
 * which is the waiting status that GetNextWatingItem looks for. When an item raises Stoped, the
 * next waiting item is started, and a finished item moves to the front of DownLoadComplete.
 * InitItems replaces the collection, and Initialize must follow so that the new items get their
 * Finished, Stoped and DownloadStart handlers.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using ProjectBase.Event;
using ProjectCore.Config;
using ProjectCore.Event;
using ProjectCore.Model;
using ProjectCore.Protocol;
using ProjectCore.ProjectData;

namespace ProjectCore.Controller
{
    public class DownLoadManage
    {
        /// <summary>
        /// Lock object for the second check in Current, so that two threads cannot both create an
        /// instance.
        /// </summary>
        private static object _lockHelper = new object();

        private static DownLoadManage instance = null;

        private DownLoadManage()
        {
        }

        /// <summary>
        /// Double-checked creation: the outer test skips the lock once the instance exists, and the
        /// inner test stops a second thread that passed the outer test from building another
        /// instance.
        /// </summary>
        public static DownLoadManage Current
        {
            get
            {
                if (null == instance)
                {
                    lock (_lockHelper)
                    {
                        if (null == instance)
                            instance = new DownLoadManage();
                    }
                }

                return instance;
            }
        }

        /// <summary>
        /// Detaches the dispatcher handlers, stops every current item and empties the old
        /// collection before a new collection built from items takes its place.
        /// </summary>
        public void InitItems(List<DownLoadItem> items)
        {
            if (instance != null)
            {
                instance.UnRegisterHandler();
                instance.StopAll();
                instance.RemoveAll();
            }

            // A new collection object is stored, and no item events are attached here, so
            // Initialize has to run before these items can advance the queue.
            ProjectDatas.Current.DownLoadData = new ObservableCollection<DownLoadItem>(items);
        }

        ~DownLoadManage()
        {
        }

        /// <summary>
        /// Unregistering first keeps the dispatcher from holding each handler twice when Initialize
        /// is called again.
        /// </summary>
        public void Initialize()
        {
            UnRegisterHandler();
            RegisterHandler();

            if (ProjectDatas.Current.DownLoadData != null)
            {
                foreach (var item in ProjectDatas.Current.DownLoadData)
                {
                    item.Initialize();
                    // Removed first, so an item that already has them does not get them twice.
                    item.Finished -= new DownloadFinished(Item_Finish);
                    item.Stoped -= new DownloadEvent(Item_Stop);
                    item.DownloadStart -= new DownloadEvent(item_DownloadStart);
                    item.Finished += new DownloadFinished(Item_Finish);
                    item.Stoped += new DownloadEvent(Item_Stop);
                    item.DownloadStart += new DownloadEvent(item_DownloadStart);
                }
            }
        }

        #region Event

        /// <summary>
        /// Each key is routed to the overload that takes (sender, CommonEventArgs).
        /// UnRegisterHandler must list the same pairs for them to be removed.
        /// </summary>
        public void RegisterHandler()
        {
            EventDispatcher.RegisterHandler(CoreEventKeys.NewDownload, Add);
            EventDispatcher.RegisterHandler(CoreEventKeys.DeleteDownload, Remove);
            EventDispatcher.RegisterHandler(CoreEventKeys.StartDownload, Start);
            EventDispatcher.RegisterHandler(CoreEventKeys.PauseDownload, Pause);
            EventDispatcher.RegisterHandler(CoreEventKeys.ReDownload, ReDownLoad);
            EventDispatcher.RegisterHandler(CoreEventKeys.CheckDownloadUrlComplete, ReSetUrl);
        }

        public void UnRegisterHandler()
        {
            EventDispatcher.UnRegisterHandler(CoreEventKeys.NewDownload, Add);
            EventDispatcher.UnRegisterHandler(CoreEventKeys.DeleteDownload, Remove);
            EventDispatcher.UnRegisterHandler(CoreEventKeys.StartDownload, Start);
            EventDispatcher.UnRegisterHandler(CoreEventKeys.PauseDownload, Pause);
            EventDispatcher.UnRegisterHandler(CoreEventKeys.ReDownload, ReDownLoad);
            EventDispatcher.UnRegisterHandler(CoreEventKeys.CheckDownloadUrlComplete, ReSetUrl);
        }

        /// <summary>
        /// Builds a DownLoadItem from the DownloadInfo stored under BaseEventKeys.Protocol.
        /// UserState is assigned twice and ends up as sender, which Item_Stop later uses as the
        /// sender of DownloadComplete.
        /// </summary>
        public void Add(object sender, CommonEventArgs e)
        {
            if (e == null)
                return;

            var info = e.Get<DownloadInfo>(BaseEventKeys.Protocol);
            var item = new DownLoadItem(info.Id,info.Url, info.SavePath, info.FileName);
            item.UserState = info.UserState;
            item.BuffingPath = info.BuffingPath;
            item.UserState = sender;
            item.TotolBytes = info.TotalSize;

            Add(item);
        }

        /// <summary>
        /// Convenience overload that builds the item from its parts; the redownload flag is copied
        /// onto the item before it is queued.
        /// </summary>
        public void Add(string id,string url, string SavePath, string name, bool redownload = false)
        {
            var item = new DownLoadItem(id,url, SavePath, name);
            item.ReDownload = redownload;
            Add(item);
        }

        /// <summary>
        /// Ignores null and items already in the list, then starts the new item if nothing else is
        /// downloading; otherwise it waits its turn. Events are attached before Start so none raised
        /// by it are missed.
        /// </summary>
        public void Add(DownLoadItem item)
        {
            if (item == null || IsExist(item))
                return;

            ProjectDatas.Current.DownLoadData.Add(item);

            item.Finished += new DownloadFinished(Item_Finish);
            item.Stoped += new DownloadEvent(Item_Stop);
            item.DownloadStart += new DownloadEvent(item_DownloadStart);
            Start(item);
            Save();
        }

        /// <summary>
        /// Starts the first waiting item only when nothing is Downloading; a null result from
        /// GetNextWatingItem is ignored by Start.
        /// </summary>
        public void NextStart()
        {
            if (!IsTaskDownloding())
                Start(GetNextWatingItem());
        }

        /// <summary>
        /// The item comes from the event under CoreConfig.DownloadItem; a missing one reaches
        /// Remove(DownLoadItem) as null and is ignored.
        /// </summary>
        public void Remove(object sender, CommonEventArgs e)
        {
            if (e == null)
                return;

            var item = e.Get<DownLoadItem>(CoreConfig.DownloadItem);
            Remove(item);
        }

        public void Remove(string Id)
        {
            if (Id == null)
                return;

            var item = GetItem(Id);
            Remove(item);
        }

        /// <summary>
        /// Stops the item and deletes its file before it leaves the lists. A finished item is taken
        /// from both lists and DeleteDownLoadedFile is fired; any other item is removed and the
        /// queue moves on to the next waiting item, with any exception from that start swallowed.
        /// </summary>
        public void Remove(DownLoadItem item)
        {
            if (item == null)
                return;

            item.Stop();
            item.DeleteFile();

            if (item.Status == DownLoadStaus.Finish)
            {
                ProjectDatas.Current.DownLoadComplete.Remove(item);
                ProjectDatas.Current.DownLoadData.Remove(item);
                EventDispatcher.FireEvent(item, CoreEventKeys.DeleteDownLoadedFile, new CommonEventArgs(CoreConfig.DownloadItem, item));
            }
            else
            {
                ProjectDatas.Current.DownLoadData.Remove(item);


                try
                {
                    if (!IsTaskDownloding())
                        Start(GetNextWatingItem());
                }
                catch (Exception) { }
            }
        }

        public void Start(object sender, CommonEventArgs e)
        {
            if (e == null)
                return;

            var item = e.Get<DownLoadItem>(CoreConfig.DownloadItem);
            Start(item);
        }

        public void Start(string Id)
        {

        }

        /// <summary>
        /// Example: with A in Downloading, adding B sets B to Stop; when A raises Stoped, NextStart
        /// picks the first Stop item in collection order, which is B.
        /// </summary>
        public void Start(DownLoadItem item)
        {
            if (item == null)
                return;

            if (!IsTaskDownloding())
            {
                item.Start();
            }
            else
            {
                // Stop is the queued marker, so GetNextWatingItem will find this item later.
                item.Status = DownLoadStaus.Stop;
            }
        }

        public void Pause(object sender, CommonEventArgs e)
        {
            if (e == null)
                return;

            var item = e.Get<DownLoadItem>(CoreConfig.DownloadItem);
            Pause(item);
        }

        public void Pause()
        {

        }

        public void Pause(string Id)
        {
            var item = GetItem(Id);
            Pause(item);
        }

        /// <summary>
        /// After pausing, NextStart lets the next waiting item run if the paused item is no longer
        /// in Downloading.
        /// </summary>
        public void Pause(DownLoadItem item)
        {
            if (item == null)
                return;

            item.Pause();
            NextStart();
        }

        public void Resue(object sender, CommonEventArgs e)
        {

        }

        public void Resue()
        {

        }

        public void Resue(string Id)
        {
            var item = GetItem(Id);
            Resue(item);
        }

        /// <summary>
        /// Unlike Start, this does not check whether another item is already Downloading.
        /// </summary>
        public void Resue(DownLoadItem item)
        {
            if (item == null)
                return;

            item.Resue();
        }

        public void ReDownLoad(object sender, CommonEventArgs e)
        {
            if (e == null)
                return;

            var item = e.Get<DownLoadItem>(CoreConfig.DownloadItem);
            ReDownLoad(item);
        }

        public void ReDownLoad()
        {

        }

        public void ReDownLoad(string Id)
        {
            var item = GetItem(Id);
            ReDownLoad(item);
        }

        public void ReDownLoad(DownLoadItem item)
        {
            if (item == null)
                return;

            // A finished item runs again from the running list, so that it ends in the completed
            // list once.
            if (ProjectDatas.Current.DownLoadComplete.Remove(item))
                ProjectDatas.Current.DownLoadData.Add(item);
            // The item reruns itself; it is not routed through Start, so the one-at-a-time check
            // is skipped here too.
            item.ReDownLoad();
        }

        public void StopAll()
        {
            if (ProjectDatas.Current.DownLoadData != null)
            {
                foreach (var item in ProjectDatas.Current.DownLoadData)
                {
                    item.Stop();
                }
            }
        }

        /// <summary>
        /// Does not call NextStart, so no waiting item is started afterwards.
        /// </summary>
        public void PauseAll()
        {
            if (ProjectDatas.Current.DownLoadData != null)
            {
                foreach (var item in ProjectDatas.Current.DownLoadData)
                {
                    item.Pause();
                }
            }
        }

        /// <summary>
        /// Only empties the list; it neither stops items nor deletes files, which is why InitItems
        /// calls StopAll first.
        /// </summary>
        public void RemoveAll()
        {
            ProjectDatas.Current.DownLoadData.Clear();
        }

        /// <summary>
        /// Returns the first item in collection order with Stop status, or null, so waiting items
        /// run in the order they were added.
        /// </summary>
        public DownLoadItem GetNextWatingItem()
        {
            return (from x in ProjectDatas.Current.DownLoadData
                    where x.Status == DownLoadStaus.Stop
                    select x).FirstOrDefault();
        }

        /// <summary>
        /// True if any item in the list has the Downloading status.
        /// </summary>
        public bool IsTaskDownloding()
        {
            var item = (from x in ProjectDatas.Current.DownLoadData
                        where x.Status == DownLoadStaus.Downloading
                        select x).FirstOrDefault();
            if (item != null)
                return true;

            return false;
        }

        public bool IsExist(string Id)
        {
            var item = (from x in ProjectDatas.Current.DownLoadData
                        where x.Id == Id
                        select x).FirstOrDefault();
            if (item != null)
                return true;

            return false;
        }

        /// <summary>
        /// Add relies on this to skip an item that is already in the list; the Id is not compared
        /// here, which IsExist(string) does.
        /// </summary>
        public bool IsExist(DownLoadItem item)
        {
            var t = (from x in ProjectDatas.Current.DownLoadData
                     where x == item
                     select x).FirstOrDefault();
            if (t != null)
                return true;

            return false;
        }

        /// <summary>
        /// First item with a matching Id, or null when none matches or the Id is null and no item
        /// has a null Id.
        /// </summary>
        public DownLoadItem GetItem(string Id)
        {
            return (from x in ProjectDatas.Current.DownLoadData
                    where x.Id == Id
                    select x).FirstOrDefault();
        }

      
        public void Save()
        {
        }

        #endregion

        #region Private Method

        private void Item_Finish(string id)
        {
        }

        /// <summary>
        /// NextStart runs first; a finished item is not in Downloading, so the next waiting one can
        /// start. The finished item is then inserted at index 0 of DownLoadComplete, newest first,
        /// and dropped from the running list.
        /// </summary>
        private void Item_Stop(DownLoadItem item)
        {
            if (item == null)
                return;

            NextStart();

            if(item.Status == DownLoadStaus.Finish)
            {
                EventDispatcher.FireEvent(item.UserState, CoreEventKeys.DownloadComplete, new CommonEventArgs(CoreConfig.DownloadItem, item));

                ProjectDatas.Current.DownLoadComplete.Insert(0, item);
                ProjectDatas.Current.DownLoadData.Remove(item);
            }
        }

        /// <summary>
        /// Ids that parse as a long ask for the URL by Id; any other Id asks by the current URL.
        /// Example: "12345" fires CheckDownloadUrl, while "abc" fires CheckSyncDownloadUrl.
        /// </summary>
        void item_DownloadStart(DownLoadItem item)
        {
            if (item == null)
                return;

            long result;
            bool success = long.TryParse(item.Id, out result);
            if(success)
            {
                EventDispatcher.FireEvent(item, CoreEventKeys.CheckDownloadUrl, new CommonEventArgs(CoreConfig.DownloadId, item.Id));
            }else
            {
                EventDispatcher.FireEvent(item, CoreEventKeys.CheckSyncDownloadUrl, new CommonEventArgs(CoreConfig.DownloadUrl, item.Url));
            }
        }

        /// <summary>
        /// Handles CheckDownloadUrlComplete. The sender must be the DownLoadItem itself, and a null
        /// or empty URL leaves the item's current URL unchanged.
        /// </summary>
        public void ReSetUrl(object sender, CommonEventArgs e)
        {
            if (e == null)
                return;

            var item = sender as DownLoadItem;
            if (item == null)
                return;

            var url = e.Get<string>(CoreConfig.DownloadUrl);
            if (string.IsNullOrEmpty(url))
                return;

            item.Url = url;
        }
        #endregion
    }
}
