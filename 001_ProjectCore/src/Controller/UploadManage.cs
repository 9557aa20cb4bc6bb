/*
 * Keeps uploads in the shared list ProjectDatas.Current.UpLoadData and starts them in list order.
 * Current creates the single instance on first use. Initialize must run before events arrive: it
 * registers the (sender, CommonEventArgs) handlers, which unpack the event data and call the typed
 * overloads, and it hooks each listed item's Finished and Stoped callbacks. An item's status also
 * serves as its queue state: Stop means waiting, and Start calls item.Start only while no item is
 * Uploading. Add, Pause, Remove and the Stoped callback each repeat that check and start the first
 * waiting item, and results are reported by firing UploadComplete.
 */
using System;
using System.IO;
using System.Linq;
using ProjectCore.Model;
using ProjectBase.Event;
using ProjectBase.Util;
using ProjectCore.Event;
using ProjectCore.Config;
using System.Collections.Generic;
using ProjectCore.Protocol.SkyDriveProtocol.File;
using ProjectCore.ProjectData;

namespace ProjectCore.Controller
{
    public class UploadManage
    {
        /// <summary>
        /// Stays null until the first read of Current, and is never replaced after that.
        /// </summary>
        private static UploadManage instance;


        /// <summary>
        /// Lock object for creating the instance, so that two threads cannot both construct one.
        /// </summary>
        static object _lockHelper = new object();
        public static UploadManage Current
        {
            get
            {
                // The outer check skips the lock once the instance exists. The inner check stops a
                // second thread that also saw null from building another instance after the first
                // one releases the lock.
                if (instance == null)
                {
                    lock (_lockHelper)
                    {
                        if (instance == null)
                        {
                            instance = new UploadManage();
                        }
                    }
                }
                return instance;
            }
        }
        /// <summary>
        /// Only Current can construct the instance. The constructor registers nothing, which is why
        /// Initialize is a separate step.
        /// </summary>
        private UploadManage()
        {
        }
        ~UploadManage()
        {
            // When the instance is collected, writes its type name to "log.txt" through
            // Log.WriteLine.
            Log.WriteLine("Finalizing " + GetType().FullName, "log.txt");
        }
        #region 基本操作
        public void Initialize()
        {
            // Unregistering before registering mirrors the -= / += pattern used for items below,
            // so a second Initialize call does not bind the same handlers twice.
            UnRegisterHandler();
            RegisterHandler();
            // If UpLoadData is null, only the item loop is skipped. Add, Remove, GetItem and the
            // query methods use the list without this check, so it must exist before they are
            // called.
            if (ProjectDatas.Current.UpLoadData != null)
            {
                // Items already in the list get their Finished and Stoped handlers attached here,
                // so they report back to this manager; they are removed first, so a repeated call
                // does not attach them twice.
                foreach (UploadItem item in ProjectDatas.Current.UpLoadData)
                {
                    // Each item's own Initialize runs before its callbacks are attached.
                    item.Initialize();
                    item.Finished -= new UpLoadFinished(Item_Finish);
                    item.Stoped -= new UpLoadStop(Item_Stop);
                    item.Finished += new UpLoadFinished(Item_Finish);
                    item.Stoped += new UpLoadStop(Item_Stop);
                }
            }
        }
        /// <summary>
        /// Binds NewUpload to Add, DeleteUpload to Remove, StartUpload to Start, PauseUpload to
        /// Pause and ReUpload to ReDownLoad. The method group conversion selects the (object,
        /// CommonEventArgs) overload of each.
        /// </summary>
        public void RegisterHandler()
        {
            EventDispatcher.RegisterHandler(CoreEventKeys.NewUpload, Add);
            EventDispatcher.RegisterHandler(CoreEventKeys.DeleteUpload, Remove);
            EventDispatcher.RegisterHandler(CoreEventKeys.StartUpload, Start);
            EventDispatcher.RegisterHandler(CoreEventKeys.PauseUpload, Pause);
            EventDispatcher.RegisterHandler(CoreEventKeys.ReUpload, ReDownLoad);
        }

        /// <summary>
        /// Must pass the same key and method pairs as RegisterHandler, or a registration would stay
        /// in place.
        /// </summary>
        public void UnRegisterHandler()
        {
            EventDispatcher.UnRegisterHandler(CoreEventKeys.NewUpload, Add);
            EventDispatcher.UnRegisterHandler(CoreEventKeys.DeleteUpload, Remove);
            EventDispatcher.UnRegisterHandler(CoreEventKeys.StartUpload, Start);
            EventDispatcher.UnRegisterHandler(CoreEventKeys.PauseUpload, Pause);
            EventDispatcher.UnRegisterHandler(CoreEventKeys.ReUpload, ReDownLoad);
        }
        #endregion
        #region 添加 
        public void Add(object sender, CommonEventArgs e)
        {
            // A null argument object ends the call before anything is read from it.
            if (e == null)
            {
                return;
            }
            UpLoadRequest request= e.Get<UpLoadRequest>(CoreConfig.UploadParameter);
            Stream stream= e.Get<Stream>(CoreConfig.UploadStream);
            string name= e.Get<string>(CoreConfig.UploadFilename);
            // UtilTools.GetProperty turns the request into the string dictionary that the new item
            // is built with.
            Dictionary<string, string> par = UtilTools.GetProperty<UpLoadRequest>(request);
            Add(name, stream, par);

        }
        /// <summary>
        /// The target address always comes from CoreConfig.UploadUrl. When par is left out, the
        /// item gets null.
        /// </summary>
        public void Add(string filename,Stream stream, Dictionary<string,string> par=null)
        {
            UploadItem item = new UploadItem(CoreConfig.UploadUrl, filename, stream,par);
            Add(item);
        }
        public void Add(UploadItem item)
        {
            // A null item is ignored and nothing is queued.
            if (item == null)
            {
                return;
            }
            // There is no duplicate check. Adding an item that is already listed appends it again
            // and hooks its callbacks a second time, so each callback would then run twice.
            ProjectDatas.Current.UpLoadData.Add(item);
            item.Finished += new UpLoadFinished(Item_Finish);
            item.Stoped += new UpLoadStop(Item_Stop);
            // NextStart picks the first item in list order whose status is Stop. The new item goes
            // last, so it starts only if no earlier item is waiting and none is Uploading.
            NextStart();
            Save();

        }
        /// <summary>
        /// 开启下一个
        /// </summary>
        public void NextStart()
        {
            // When nothing is uploading and no item has status Stop, GetNextWatingItem returns
            // null and Start(null) returns, so an empty queue is harmless.
            if (IsTaskUploding() == false)
            {
                Start(GetNextWatingItem());
            }
        }
        #endregion

        #region 删除
        public void Remove(object sender, CommonEventArgs e)
        {
        }
        public void Remove(string Id)
        {
            // A null Id is ignored. An unknown Id makes GetItem return null, which
            // Remove(UploadItem) also ignores.
            if (Id == null)
            {
                return;
            }
            UploadItem item = GetItem(Id);
            Remove(item);
        }
        public void Remove(UploadItem item)
        {
            if (item == null)
            {
                return;
            }
            // The item is stopped first and then taken out of the list. Because it is gone before
            // GetNextWatingItem runs, it cannot be restarted as the next item.
            item.Stop();
            ProjectDatas.Current.UpLoadData.Remove(item);
           
            // Any exception from starting the next item is caught and discarded, so the removal
            // itself still stands.
            try
            {
                if (!IsTaskUploding())
                {
                    Start(GetNextWatingItem());
                }
            }
            catch (Exception)
            {


            }
        }
        #endregion
        #region 开始
        public void Start(object sender, CommonEventArgs e)
        {
            if (e == null)
            {
                return;
            }
            // The item is read under CoreConfig.DownloadItem, the same key that Pause(object,
            // CommonEventArgs) uses.
            UploadItem item = e.Get<UploadItem>(CoreConfig.DownloadItem);
            Start(item);
        }
        public void Start(string Id)
        {

        }
        public void Start(UploadItem item)
        {
            if (item == null)
            {
                return;
            }
            // Example: A is Uploading, so Start(B) sets B to Stop instead of starting it. When A
            // stops, Item_Stop calls NextStart, and B starts if it is the first item with status
            // Stop.
            if (!IsTaskUploding())
            {
                item.Start();
            }
            else
            {
                item.Status = UpLoadStaus.Stop;
            }

        }
        #endregion 

        #region 暂停
        public void Pause(object sender, CommonEventArgs e)
        {
            if (e == null)
            {
                return;
            }
            UploadItem item = e.Get<UploadItem>(CoreConfig.DownloadItem);
            Pause(item);
        }
        public void Pause()
        {
        }
        public void Pause(string Id)
        {
            // An Id that matches no item yields null, which the overload below ignores.
            UploadItem item = GetItem(Id);
            Pause(item);
        }
        public void Pause(UploadItem item)
        {
            if (item == null)
            {
                return;
            }
            item.Pause();
            // If pausing moved the item out of Uploading, NextStart now starts the first waiting
            // item.
            NextStart();
        }
        #endregion

        #region 继续
        public void Resue(object sender, CommonEventArgs e)
        {
        }
        public void Resue()
        {
        }
        public void Resue(string Id)
        {
            UploadItem item = GetItem(Id);
            Resue(item);
        }
        public void Resue(UploadItem item)
        {
            if (item == null)
            {
                return;
            }
            // Calls item.Resue directly, without the "nothing uploading" check that Start applies.
            item.Resue();
        }
        #endregion
        #region 更新
        public void ReDownLoad(object sender, CommonEventArgs e)
        {
        }
        public void ReDownLoad()
        {
        }
        public void ReDownLoad(string Id)
        {
            UploadItem item = GetItem(Id);
            ReDownLoad(item);
        }
        public void ReDownLoad(UploadItem item)
        {
            if (item == null)
            {
                return;
            }
            // Also calls the item directly and skips the Uploading check.
            item.ReDownLoad();
        }
        #endregion

        #region 操作
        public void StopAll()
        {
            if (ProjectDatas.Current.UpLoadData != null)
            {
                // Items stay in the list, and no next item is started here.
                foreach (UploadItem item in ProjectDatas.Current.UpLoadData)
                {
                    item.Stop();
                }
            }
        }
        public void PauseAll()
        {
            if (ProjectDatas.Current.UpLoadData != null)
            {
                // Pauses every item in place. The list is kept and NextStart is not called.
                foreach (UploadItem item in ProjectDatas.Current.UpLoadData)
                {
                    item.Pause();
                }
            }
        }
        public void RemoveAll()
        {
            // Empties the list without stopping the items or detaching their callbacks. Unlike
            // StopAll and PauseAll, it does not check the list for null.
            ProjectDatas.Current.UpLoadData.Clear();
        }

        #endregion
        #region 判断
        /// <summary>
        /// 获取下一个正在等待上传的任务
        /// </summary>
        public UploadItem GetNextWatingItem()
        {
            // Returns the first item in list order whose status is Stop, or null if there is none.
            // Stop is the status that Start gives to an item it defers.
            var query = from p in ProjectDatas.Current.UpLoadData
                        where p.Status ==UpLoadStaus.Stop
                        select p;

            return query.FirstOrDefault();

        }
        /// <summary>
        /// 是否正在上传
        /// </summary>
        public bool IsTaskUploding()
        {
            // True as soon as any listed item has status Uploading. The whole manager relies on
            // this check to start only one item from the queue at a time.
            var query = from p in ProjectDatas.Current.UpLoadData
                        where p.Status ==UpLoadStaus.Uploading 
                        select p;

            if (query.FirstOrDefault() != null)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        /// <summary>
        /// 判断是否存在
        /// </summary>
        public bool IsExist(string Id)
        {
            // Compares Ids with string equality, which is case-sensitive, so "a" and "A" are
            // different items.
            var query = from d in ProjectDatas.Current.UpLoadData
                        where d.Id == Id
                        select d;
            if (query.FirstOrDefault() != null)
                return true;
            return false;
        }
        /// <summary>
        /// 判断是否存在已知对象
        /// </summary>
        public bool IsExist(UploadItem item)
        {
            // Matches by UploadItem's == operator rather than by Id.
            var query = from d in ProjectDatas.Current.UpLoadData
                        where d == item
                        select d;
            if (query.FirstOrDefault() != null)
                return true;
            return false;
        }
        #endregion
        #region 获取
        /// <summary>
        /// 获取对象
        /// </summary>
        public UploadItem GetItem(string Id)
        {
            // When several items share an Id, the first one in list order is returned. Returns
            // null when none match.
            var query = from d in ProjectDatas.Current.UpLoadData
                        where d.Id == Id
                        select d;
            return query.FirstOrDefault();
        }
        #endregion
        #region 存储
        public void Save()
        {

        }
        #endregion 


        #region 回调
        void Item_Finish(UploadItem item ,string result)
        {
            // Fires UploadComplete with the item as sender and the result text stored under
            // CoreConfig.UploadResult.
            EventDispatcher.FireEvent(item, CoreEventKeys.UploadComplete, new CommonEventArgs(CoreConfig.UploadResult,result));
           
        }
        void Item_Stop(UploadItem item)
        {
            if (item == null)
            {
                return;
            }
            // The next upload is started before the status check, so the queue moves on whether
            // this item finished or stopped for another reason.
            NextStart();
            if (item.Status == UpLoadStaus.Finish)
            {
                // The finished item goes under CoreConfig.UploadItem with a null sender.
                // UploadComplete listeners therefore see two payload shapes: the result text from
                // Item_Finish and the item from here.
                EventDispatcher.FireEvent(null, CoreEventKeys.UploadComplete, new CommonEventArgs(CoreConfig.UploadItem, item));
            }
        }
        #endregion 
    }
}
