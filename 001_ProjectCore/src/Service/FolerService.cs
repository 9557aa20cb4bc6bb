/*
 * Singleton network service for folder operations. StartEventAccept subscribes five request
 * handlers to dispatcher keys. Each handler calls Request<T> with the event args, CommonUrl plus a
 * per-operation path, and a response handler that passes the reply to Response<T> with a
 * completion key. Replies for listing, moving and destroying are first rewritten so that objects
 * keyed by numbers become JSON arrays. Folder search is wired through RegisterNetService without
 * hand-written handlers, and StopEventAccept detaches everything StartEventAccept attached.
 */
using ProjectCore.Protocol.SkyDriveProtocol.Folder;
using System.Text.RegularExpressions;
using System;
namespace ProjectCore.Service
{
    public class FolerService : NetServiceBase
    {
        /// <summary>
        /// The only instance, created once in the static constructor; the private constructor keeps
        /// other code from making more.
        /// </summary>
        public static readonly FolerService Current;
        static FolerService()
        {
            Current = new FolerService();
        }
        private FolerService() { }

        /// <summary>
        /// 请求文件夹列表
        /// </summary>
        public void RequestFolerList(object sender, ProjectBase.Event.CommonEventArgs e)
        {
            // Listing uses GET, while update, move, share and destroy use POST. The method group
            // ResponseFolerList is the callback handed to Request.
            Request<FolderRequest>(e, Config.CoreConfig.CommonUrl + Config.CoreConfig.FolderList,
                ResponseFolerList, sender, NetServiceBase.Datatype.GET, true);
        }

        /// <summary>
        /// 修飾文件夹
        /// </summary>
        public void RequestUpdataFoler(object sender, ProjectBase.Event.CommonEventArgs e)
        {
            Request<UpdataFolderRequest>(e, Config.CoreConfig.CommonUrl + Config.CoreConfig.FolderUpdate,
                ResponseUpdataFoler, sender, NetServiceBase.Datatype.POST, true);
        }

        /// <summary>
        /// 移動文件夾
        /// </summary>
        public void RequestMoveFoler(object sender, ProjectBase.Event.CommonEventArgs e)
        {
            Request<MoveFolderRequest>(e, Config.CoreConfig.CommonUrl + Config.CoreConfig.FolderMove,
                ResponseMoveFoler, sender, NetServiceBase.Datatype.POST, true);
        }

        /// <summary>
        /// 分享文件夾
        /// </summary>
        public void RequestShareFoler(object sender, ProjectBase.Event.CommonEventArgs e)
        {
            Request<ShareFolderRequest>(e, Config.CoreConfig.CommonUrl + Config.CoreConfig.FolderShare,
                ResponseShareFoler, sender, NetServiceBase.Datatype.POST, true);
        }

        /// <summary>
        /// 刪除文件夾
        /// </summary>
        public void RequestDestroyFoler(object sender, ProjectBase.Event.CommonEventArgs e)
        {
            Request<DestroyFolderRequest>(e, Config.CoreConfig.CommonUrl + Config.CoreConfig.FolderDestroy,
                ResponseDestroyFoler, sender, NetServiceBase.Datatype.POST, true);
        }

        #region 回包处理


        /// <summary>
        /// 请求文件夹列表
        /// </summary>
        public void ResponseFolerList(object sender, ProjectBase.Event.CommonEventArgs e)
        {
            // The raw reply is read under RequstComplete and, when Data is non-null, rewritten in
            // result.Data before Response<FolderResponse> is called; a null Data skips the
            // rewrite.
            var result = e.Get<ProjectBase.net.HttpEngineResult>(ProjectBase.Event.BaseEventKeys.RequstComplete);
            if (result.Data != null)
            {
                // The pattern matches a quoted key made of digits, where the unescaped dot allows
                // any one character followed by at most one digit, then a colon and an opening
                // brace. Example: {"1":{"a":1},"2":{"a":2}} loses both keys to give
                // {{"a":1},{"a":2}}, and the two replacements then turn that into
                // [{"a":1},{"a":2}]. Every {{ and }} in the text is replaced, including any the
                // regex did not create.
                string patt = @"(""\d{1,}.{0,1}\d{0,1}""):\{";
                string str = Regex.Replace(result.Data, patt, "{");
                str = str.Replace("{{", "[{");
                str = str.Replace("}}", "}]");
                result.Data = str;
            }
            Response<FolderResponse>(e, Event.CoreEventKeys.FolderListComplete, sender);
        }

        /// <summary>
        /// 修飾文件夾
        /// </summary>
        public void ResponseUpdataFoler(object sender, ProjectBase.Event.CommonEventArgs e)
        {
            Response<UpdataFolderResponse>(e, Event.CoreEventKeys.FolderUpdateComplete, sender);
        }

        /// <summary>
        /// 移動文件夾
        /// </summary>
        public void ResponseMoveFoler(object sender, ProjectBase.Event.CommonEventArgs e)
        {
            // Same rewrite as the listing reply, so a numbered-key reply reaches
            // MoveFolderResponse as an array.
            var result = e.Get<ProjectBase.net.HttpEngineResult>(ProjectBase.Event.BaseEventKeys.RequstComplete);
            if (result.Data != null)
            {
                string patt = @"(""\d{1,}.{0,1}\d{0,1}""):\{";
                string str = Regex.Replace(result.Data, patt, "{");
                str = str.Replace("{{", "[{");
                str = str.Replace("}}", "}]");
                result.Data = str;
            }
            Response<MoveFolderResponse>(e, Event.CoreEventKeys.FolderMoveComplete, sender);

        }

        /// <summary>
        /// 分享文件夾
        /// </summary>
        public void ResponseShareFoler(object sender, ProjectBase.Event.CommonEventArgs e)
        {
            Response<ShareFolderResponse>(e, Event.CoreEventKeys.FolderShareComplete, sender);
        }

        /// <summary>
        /// 刪除文件夾
        /// </summary>
        public void ResponseDestroyFoler(object sender, ProjectBase.Event.CommonEventArgs e)
        {
            // Same rewrite again, which suits DestroyFolderResponse.data being a List<ItemInfo>.
            var result = e.Get<ProjectBase.net.HttpEngineResult>(ProjectBase.Event.BaseEventKeys.RequstComplete);
            if (result.Data != null)
            {
                string patt = @"(""\d{1,}.{0,1}\d{0,1}""):\{";
                string str = Regex.Replace(result.Data, patt, "{");
                str = str.Replace("{{", "[{");
                str = str.Replace("}}", "}]");
                result.Data = str;
            }
            Response<DestroyFolderResponse>(e, Event.CoreEventKeys.FolderDestroySuccessful, sender);
        }
        #endregion


        /// <summary>
        /// Request handlers are registered as method groups on the singleton. Search goes through
        /// RegisterNetService, which is given its request and response types, trigger and
        /// completion keys, URL, POST and the same true flag as the other requests.
        /// </summary>
        public override void StartEventAccept()
        {
            ProjectBase.Event.EventDispatcher.RegisterHandler(Event.CoreEventKeys.FolderList, RequestFolerList);
            ProjectBase.Event.EventDispatcher.RegisterHandler(Event.CoreEventKeys.FolderUpdate, RequestUpdataFoler);
            ProjectBase.Event.EventDispatcher.RegisterHandler(Event.CoreEventKeys.FolderMove, RequestMoveFoler);
            ProjectBase.Event.EventDispatcher.RegisterHandler(Event.CoreEventKeys.FolderShare, RequestShareFoler);
            ProjectBase.Event.EventDispatcher.RegisterHandler(Event.CoreEventKeys.FolderDestroy, RequestDestroyFoler);
            RegisterNetService<FolderSearchRequest, FolderSearchResponse>(Event.CoreEventKeys.FolderSearch, Event.CoreEventKeys.FolderSearchComplete,
                Config.CoreConfig.CommonUrl + Config.CoreConfig.FolderSearch, Datatype.POST, true);

        }
        /// <summary>
        /// The same method groups are passed back, so the delegates equal those registered; search
        /// is removed by its trigger key alone.
        /// </summary>
        public override void StopEventAccept()
        {
            ProjectBase.Event.EventDispatcher.UnRegisterHandler(Event.CoreEventKeys.FolderList, RequestFolerList);
            ProjectBase.Event.EventDispatcher.UnRegisterHandler(Event.CoreEventKeys.FolderUpdate, RequestUpdataFoler);
            ProjectBase.Event.EventDispatcher.UnRegisterHandler(Event.CoreEventKeys.FolderMove, RequestMoveFoler);
            ProjectBase.Event.EventDispatcher.UnRegisterHandler(Event.CoreEventKeys.FolderShare, RequestShareFoler);
            ProjectBase.Event.EventDispatcher.UnRegisterHandler(Event.CoreEventKeys.FolderDestroy, RequestDestroyFoler);
            UnRegisterNetService<FolderSearchRequest, FolderSearchResponse>(Event.CoreEventKeys.FolderSearch);
        }
    }
}
