/*
 * Drives recycle-bin list, delete and revert calls through the shared instance. StartEventAccept
 * ties three dispatcher keys to the Request methods. Each Request method sends a typed request to
 * CommonUrl plus an endpoint and names a Response method as its callback. That Response method
 * parses the reply into a typed response and raises the matching completion key. Revert replies
 * are reshaped before parsing.
 */
using ProjectBase.Event;
using ProjectCore.Config;
using ProjectCore.Event;
using ProjectCore.Protocol.SkyDriveProtocol;
using ProjectCore.Protocol.SkyDriveProtocol.RecycleBin;
using System.Text.RegularExpressions;
using ProjectBase.net;

namespace ProjectCore.Service
{
    /// <summary>
    /// 回收站网络请求处理类
    /// </summary>
    public class RecycleBinService : NetServiceBase
    {

        /// <summary>
        /// Single instance, since the constructor is private; dispatcher handlers are registered on
        /// this object.
        /// </summary>
        public static readonly RecycleBinService Current = new RecycleBinService();

        private RecycleBinService()
        {
        }

        #region 请求处理，以Request***开头

        /// <summary>
        /// 请求列表
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void RequestRecycleBinList(object sender, CommonEventArgs e)
        {
            // The list is fetched with GET, while delete and revert use POST.
            Request<RecycleBinListRequest>(e, CoreConfig.CommonUrl + CoreConfig.RecycleBin, ResponseRecycleBinList,
                sender, Datatype.GET);
        }

        /// <summary>
        /// 请求删除
        /// </summary>
        public void RequestRecycleBinDel(object sender, CommonEventArgs e)
        {
            Request<DelRequest>(e, CoreConfig.CommonUrl + CoreConfig.RecycleBinDel,
                ResponseRecycleBinDel, sender, Datatype.POST);
        }

        /// <summary>
        /// 请求还原文件
        /// </summary>
        /// <param name="e"></param>
        public void RequestRecycleBinRevert(object sender, CommonEventArgs e)
        {
            Request<RevertRequest>(e, CoreConfig.CommonUrl + CoreConfig.RecycleBinRevert,
                ResponseRecycleBinRevert, sender, Datatype.POST);
        }

        #endregion

        #region 响应处理，以Response**开头

        public void ResponseRecycleBinList(object sender, CommonEventArgs e)
        {
            Response<RecycleBinListResponse>(e, CoreEventKeys.RecycleBinComplete);
        }

        public void ResponseRecycleBinDel(object sender, CommonEventArgs e)
        {
            Response<DelResponse>(e, CoreEventKeys.RecycleBinDelComplete, sender);
        }

        public void ResponseRecycleBinRevert(object sender, CommonEventArgs e)
        {
            // The raw reply is read from the event args under RequstComplete so it can be
            // rewritten before Response<T> runs with the same args.
            HttpEngineResult result = e.Get<HttpEngineResult>(BaseEventKeys.RequstComplete);
            if (result.Data != null)
            {
                // Turns an object keyed by numeric ids into an array. For example
                // {"d":{"12":{"n":"x"},"34":{"n":"y"}}} first becomes
                // {"d":{{"cid":"12","n":"x"},{"cid":"34","n":"y"}}}. The brace swaps below then
                // give {"d":[{"cid":"12","n":"x"},{"cid":"34","n":"y"}]}.
                string data=Regex.Replace(result.Data, "(\"\\d+\"):\\{", "{\"cid\":$1,");

                data = data.Replace("{{","[{");
                data = data.Replace("}}","}]");
                result.Data=data;
            }
            Response<RevertResponse>(e, CoreEventKeys.RecycleBinRevertComplete, sender);
        }

        #endregion

        /// <summary>
        /// Must run before these keys reach this service; StopEventAccept removes exactly the same
        /// three handlers.
        /// </summary>
        public override void StartEventAccept()
        {
            EventDispatcher.RegisterHandler(CoreEventKeys.RecycleBin, RequestRecycleBinList);
            EventDispatcher.RegisterHandler(CoreEventKeys.RecycleBinDel, RequestRecycleBinDel);
            EventDispatcher.RegisterHandler(CoreEventKeys.RecycleBinRevert, RequestRecycleBinRevert);

        }

        public override void StopEventAccept()
        {
            EventDispatcher.UnRegisterHandler(CoreEventKeys.RecycleBin, RequestRecycleBinList);
            EventDispatcher.UnRegisterHandler(CoreEventKeys.RecycleBinDel, RequestRecycleBinDel);
            EventDispatcher.UnRegisterHandler(CoreEventKeys.RecycleBinRevert, RequestRecycleBinRevert);
        }
    }
}
