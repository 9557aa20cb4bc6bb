/*
 * Sends sync-area requests for user info, the file list and deletion through the shared instance.
 * StartEventAccept binds the SyncUserInfo, SyncFileList and SyncDelete keys to the Request
 * methods. Each Request method posts a typed request to BoxCommonUrl plus an endpoint and names
 * its Response method as the callback. That Response method parses the reply and raises the
 * matching completion key, passing the original sender along.
 */
using ProjectBase.Event;
using ProjectCore.Config;
using ProjectCore.Event;
using ProjectCore.Protocol.Sync;

namespace ProjectCore.Service
{
    public class SyncService : NetServiceBase
    {

        /// <summary>
        /// Single instance, since the constructor is private; the event handlers are bound to it.
        /// </summary>
        public static readonly SyncService Current = new SyncService();

        private SyncService()
        {
        }
        #region 请求处理，以Request***开头
        /// <summary>
        ///     请求用户信息
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void RequestSyncUserInfo(object sender, CommonEventArgs e)
        {
            // A null event args returns silently, so nothing is sent and no completion event is
            // ever raised for that call.
            if (e == null)
                return;

            // Unlike the recycle-bin service, no Datatype is passed here, so the HTTP method is
            // whatever the base Request chooses.
            Request<SyncUserInfoRequst>(e, CoreConfig.BoxCommonUrl + CoreConfig.SyncUserInfo,
                ResponseSyncUserInfo, sender);
        }

        /// <summary>
        ///     请求文件列表
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void RequestSyncFileList(object sender, CommonEventArgs e)
        {
            if (e == null)
                return;
            Request<SyncFileListRequst>(e, CoreConfig.BoxCommonUrl + CoreConfig.SyncFileList,
                ResponseSyncFileList, sender);
        }

        /// <summary>
        /// 请求删除
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void RequestDelSyncFile(object sender, CommonEventArgs e)
        {
            if (e == null)
                return;
            // The reply to SyncDelete arrives as SyncDeleteComplete through ResponseDelSyncFile.
            Request<SyncDelRequst>(e, CoreConfig.BoxCommonUrl + CoreConfig.SyncFileDel,
                ResponseDelSyncFile, sender);
        }

        

#endregion

        #region 响应处理，以Response**开头

        public void ResponseSyncUserInfo(object sender, CommonEventArgs e)
        {
            Response<SyncUserInfoResponse>(e, CoreEventKeys.SyncUserInfoComplete,sender);

        }

        public void ResponseSyncFileList(object sender, CommonEventArgs e)
        {
            Response<SyncFileListResponse>(e, CoreEventKeys.SyncFileListComplete, sender);
        }

        /// <summary>
        /// 删除文件响应
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void ResponseDelSyncFile(object sender, CommonEventArgs e)
        {
            Response<SyncDelResponse>(e, CoreEventKeys.SyncDeleteComplete, sender);
        }


        #endregion

        /// <summary>
        /// Each registration here is paired with a removal in StopEventAccept; a handler added here
        /// and not removed would keep firing.
        /// </summary>
        public override void StartEventAccept()
        {
            EventDispatcher.RegisterHandler(CoreEventKeys.SyncUserInfo, RequestSyncUserInfo);
            EventDispatcher.RegisterHandler(CoreEventKeys.SyncFileList, RequestSyncFileList);
            EventDispatcher.RegisterHandler(CoreEventKeys.SyncDelete, RequestDelSyncFile);
        }

        public override void StopEventAccept()
        {
            EventDispatcher.UnRegisterHandler(CoreEventKeys.SyncUserInfo, RequestSyncUserInfo);
            EventDispatcher.UnRegisterHandler(CoreEventKeys.SyncFileList, RequestSyncFileList);
            EventDispatcher.UnRegisterHandler(CoreEventKeys.SyncDelete, RequestDelSyncFile);
        }
    }
}
