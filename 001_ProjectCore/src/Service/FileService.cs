/*
 * A single shared service that turns file events into HTTP calls. StartEventAccept maps each event
 * key on the EventDispatcher to a Request* method. Each Request* method calls Request with a
 * request type, an endpoint URL and the matching Response* method as its callback. Each Response*
 * method calls Response with the reply type and the completion key that the result is raised
 * under. Move and destroy replies have their raw JSON rewritten before parsing. Mail share goes
 * through the base class's generic registration instead. StopEventAccept removes what
 * StartEventAccept added.
 */
using System;
using ProjectBase.net;
using ProjectBase.Event;
using ProjectCore.Event;
using ProjectCore.Config;
using ProjectCore.Protocol.SkyDriveProtocol.File;
using System.Text.RegularExpressions;

namespace ProjectCore.Service
{
    /// <summary>
    /// 文件模块网络请求类
    /// </summary>
    public class FileService : NetServiceBase
    {
        /// <summary>
        /// 获取文件资源实例。
        /// </summary>
        public static readonly FileService Current;

        /// <summary>
        /// 静态构造方法,创建FileService对象
        /// </summary>
        static FileService()
        {
            // Created once here. Because the constructor is private, Current is the only instance,
            // and its methods are the handlers that StartEventAccept registers.
            Current = new FileService();
        }

        /// <summary>
        /// 构造方法。
        /// </summary>
        private FileService()
        {
        }
        /// <summary>
        /// 请求文件列表数据
        /// </summary>
        public void RequestFileList(object sender, CommonEventArgs e)
        {
            // Every Request* method follows this shape: the request type, the endpoint formed by
            // appending a CoreConfig path to CommonUrl, the Response* method to call back, and the
            // original sender. This one omits the Datatype argument, as do search and both
            // download requests.
            Request<FileListRequest>(e, CoreConfig.CommonUrl + CoreConfig.FileList, ResponseFileList, sender);
        }
        /// <summary>
        /// 请求修改文件属性
        /// </summary>
        public void RequestUpdataFile(object sender, CommonEventArgs e)
        {
            // Passes Datatype.POST, as do upload, move, share, destroy and rename.
            Request<UpdataRequest>(e, CoreConfig.CommonUrl + CoreConfig.FileUpdata, ResponseUpdataFile, sender, Datatype.POST);
        }

        /// <summary>
        /// 请求上传文件
        /// </summary>
        public void RequestUploadFile(object sender, CommonEventArgs e)
        {
            Request<UpLoadRequest>(e, CoreConfig.CommonUrl + CoreConfig.FileUpload, ResponseUploadFile, sender, Datatype.POST);
        }

        /// <summary>
        /// 请求移动文件
        /// </summary>
        public void RequestMoveFile(object sender, CommonEventArgs e)
        {
            Request<FileMoveRequest>(e, CoreConfig.CommonUrl + CoreConfig.FileMove, ResponseMoveFile, sender,Datatype.POST);
        }

        /// <summary>
        /// 请求分享文件 邮件分享
        /// </summary>
        public void RequestShareFile(object sender, CommonEventArgs e)
        {
            Request<ShareRequest>(e, CoreConfig.CommonUrl + CoreConfig.FileShare, ResponseShareFile, sender,Datatype.POST);
        }

        /// <summary>
        /// 请求文件删除
        /// </summary>
        public void RequestDestroyFile(object sender, CommonEventArgs e)
        {
            Request<DestroyRequest>(e, CoreConfig.CommonUrl + CoreConfig.FileDestroy, ResponseDestroyFile, sender, Datatype.POST);
        }

        /// <summary>
        /// 请求重命名
        /// </summary>
        public void RequestRenewFile(object sender, CommonEventArgs e)
        {
            Request<RenewRequest>(e, CoreConfig.CommonUrl + CoreConfig.FileRenew, ResponseRenewFile, sender,Datatype.POST);
        }

        /// <summary>
        /// 请求文件搜索
        /// </summary>
        public void RequestSearchFile(object sender, CommonEventArgs e)
        {
            Request<SearchRequest>(e, CoreConfig.CommonUrl + CoreConfig.FileSearch, ResponseSearchFile, sender);
        }
        
        /// <summary>
        /// 请求文件下载中转链接地址 (Response返回信息: 下载地址, 文件名,cid)
        /// </summary>
        public void RequestDownloadFile(object sender, CommonEventArgs e)
        {
            // Uses the same request type and endpoint as RequestDownloadImage. Only the callback
            // differs, and the callback decides whether FileDownloadComplete or
            // ImageDownloadComplete is raised.
            Request<DownLoadRequest>(e, CoreConfig.CommonUrl + CoreConfig.FileDownload, ResponseDownloadFile, sender);
        }

        /// <summary>
        /// 图片数据接口
        /// </summary>
        public void RequestDownloadImage(object sender, CommonEventArgs e)
        {
            Request<DownLoadRequest>(e, CoreConfig.CommonUrl + CoreConfig.FileDownload, ResponseDownloadImage, sender);
        }

        /// <summary>
        /// 分享文件列表解密响应
        /// </summary>
        public void ResponseFileList(object sender, CommonEventArgs e)
        {
            // Every Response* method names the type the reply is parsed into and the CoreEventKeys
            // completion key the result is delivered under, passing sender through.
            Response<FileListResponse>(e, CoreEventKeys.FileListComplete, sender);
        }
        /// <summary>
        /// 上传文件解密
        /// </summary>
        public void ResponseUploadFile(object sender, CommonEventArgs e)
        {
            Response<UpLoadResponse>(e, CoreEventKeys.FileUploadComplete, sender);
        }
        /// <summary>
        /// 请求修改文件属性
        /// </summary>
        public void ResponseUpdataFile(object sender, CommonEventArgs e)
        {
            Response<UpdataResponse>(e, CoreEventKeys.FileUpdataComplete, sender);
        }
        /// <summary>
        /// 移动文件解密
        /// </summary>
        public void ResponseMoveFile(object sender, CommonEventArgs e)
        {
            // Reads the raw reply stored under RequstComplete so that it can be rewritten before
            // Response parses it.
            HttpEngineResult result = e.Get<HttpEngineResult>(BaseEventKeys.RequstComplete);
            if (result.Data != null)
            {
                // Turns an object keyed by quoted numeric ids into an array whose items carry
                // their key as cid. For {"12":{"a":1},"34":{"b":2}} the regex gives
                // {{"cid":"12","a":1},{"cid":"34","b":2}}. The two Replace calls then change the
                // outer {{ and }} into [{ and }], giving [{"cid":"12","a":1},{"cid":"34","b":2}].
                // The cid keeps its quotes, so it stays a string.
                String data = Regex.Replace(result.Data, @"(""\d+""):\{", "{\"cid\":$1,");
                data = data.Replace("{{", "[{");
                data = data.Replace("}}", "}]");
                // Written back into result.Data before the Response call below, which parses this
                // text as FileMoveResponse.
                result.Data = data;
            }
            Response<FileMoveResponse>(e, CoreEventKeys.FileMoveComplete, sender);
        }

        /// <summary>
        /// 分享文件解密
        /// </summary>
        public void ResponseShareFile(object sender, CommonEventArgs e)
        {
            Response<ShareResponse>(e, CoreEventKeys.FileShareComplete, sender);
        }
        /// <summary>
        /// 删除文件解密
        /// </summary>
        public void ResponseDestroyFile(object sender, CommonEventArgs e)
        {
            HttpEngineResult result = e.Get<HttpEngineResult>(BaseEventKeys.RequstComplete);
            if (result.Data != null)
            {
                // Same rewrite as in ResponseMoveFile, here applied before parsing
                // DestroyResponse.
                String data = Regex.Replace(result.Data, @"(""\d+""):\{", "{\"cid\":$1,");
                data = data.Replace("{{", "[{");
                data = data.Replace("}}", "}]");
                result.Data = data;
            }
            // As in ResponseMoveFile, Response runs even when Data is null, so a failed request
            // still raises FileDestroySuccessful, carrying NetErr.
            Response<DestroyResponse>(e, CoreEventKeys.FileDestroySuccessful, sender);
        }
        /// <summary>
        /// 修改文件名称解密
        /// </summary>
        public void ResponseRenewFile(object sender, CommonEventArgs e)
        {
            Response<RenewResponse>(e, CoreEventKeys.FileRenewComplete, sender);
        }
        /// <summary>
        /// 文件搜索解密
        /// </summary>
        public void ResponseSearchFile(object sender, CommonEventArgs e)
        {
            Response<SearchResponse>(e, CoreEventKeys.FileSearchComplete, sender);
        }
        /// <summary>
        /// 文件下载解密
        /// </summary>
        public void ResponseDownloadFile(object sender, CommonEventArgs e)
        {
            Response<DownLoadResponse>(e, CoreEventKeys.FileDownloadComplete, sender);
        }

        /// <summary>
        /// 图片数据接口解密
        /// </summary>
        public void ResponseDownloadImage(object sender, CommonEventArgs e)
        {
            Response<DownLoadResponse>(e, CoreEventKeys.ImageDownloadComplete, sender);
        }

        /// <summary>
        /// 启动事件监听
        /// </summary>
        public override void StartEventAccept()
        {
            //解决接口注册信息一样的bug,防止异常
            EventDispatcher.UnRegisterHandler(CoreEventKeys.ImageDownLoad);
            // Only ImageDownLoad and FileList are cleared by key before registering; the other
            // keys are registered without being cleared first.
            EventDispatcher.UnRegisterHandler(CoreEventKeys.FileList);

            // Each event key maps to its Request* method. The Response* methods are not registered
            // here, because each request passes its own as the callback.
            EventDispatcher.RegisterHandler(CoreEventKeys.FileList, RequestFileList);
            EventDispatcher.RegisterHandler(CoreEventKeys.FileMove, RequestMoveFile);
            EventDispatcher.RegisterHandler(CoreEventKeys.FileRenew, RequestRenewFile);
            EventDispatcher.RegisterHandler(CoreEventKeys.FileSearch, RequestSearchFile);
            EventDispatcher.RegisterHandler(CoreEventKeys.FileShare, RequestShareFile);
            EventDispatcher.RegisterHandler(CoreEventKeys.FileUpdata, RequestUpdataFile);
            EventDispatcher.RegisterHandler(CoreEventKeys.FileUpload, RequestUploadFile);
            EventDispatcher.RegisterHandler(CoreEventKeys.FileDestroy, RequestDestroyFile);
            EventDispatcher.RegisterHandler(CoreEventKeys.FileDownload, RequestDownloadFile);
            EventDispatcher.RegisterHandler(CoreEventKeys.ImageDownLoad, RequestDownloadImage);

            // MailShare requests go by POST to CommonUrl plus UserMobilShare plus MailShare, and
            // the result is delivered under MailShareComplete.
            RegisterNetService<MailShareRequst, MailShareResponse>(
                CoreEventKeys.MailShare, CoreEventKeys.MailShareComplete,
                CoreConfig.CommonUrl + CoreConfig.UserMobilShare + CoreConfig.MailShare, 
                Datatype.POST, false);
        }

        /// <summary>
        /// 停止事件监听
        /// </summary>
        public override void StopEventAccept()
        {
            // Removes each handler by key and delegate. Delegates made from the same method on the
            // same singleton compare equal, so they match the ones registered.
            EventDispatcher.UnRegisterHandler(CoreEventKeys.FileList, RequestFileList);
            EventDispatcher.UnRegisterHandler(CoreEventKeys.FileMove, RequestMoveFile);
            EventDispatcher.UnRegisterHandler(CoreEventKeys.FileRenew, RequestRenewFile);
            EventDispatcher.UnRegisterHandler(CoreEventKeys.FileSearch, RequestSearchFile);
            EventDispatcher.UnRegisterHandler(CoreEventKeys.FileShare, RequestShareFile);
            EventDispatcher.UnRegisterHandler(CoreEventKeys.FileUpdata, RequestUpdataFile);
            EventDispatcher.UnRegisterHandler(CoreEventKeys.FileUpload, RequestUploadFile);
            EventDispatcher.UnRegisterHandler(CoreEventKeys.FileDestroy, RequestDestroyFile);
            EventDispatcher.UnRegisterHandler(CoreEventKeys.FileDownload, RequestDownloadFile);
            EventDispatcher.UnRegisterHandler(CoreEventKeys.ImageDownLoad, RequestDownloadImage);

            // Mail share is removed by its event key only.
            UnRegisterNetService<MailShareRequst, MailShareResponse>(
                CoreEventKeys.MailShare);
        }
    }
}
