/*
 * Listens on the event dispatcher for DownloadImage once StartEventAccept registers DownImage, and
 * StopEventAccept removes the same handler. DownImage drops a request unless it has event args, an
 * ImageDownloadRequst under BaseEventKeys.Protocol, a non-null url and a url that Uri can parse.
 * It then fires DownloadImageComplete with the url string as sender and no args. DownLoadCompleted
 * turns an HttpEngineResult into either a tip plus DownloadImageFailed or a DownloadImageComplete
 * event carrying the stream.
 */
using System;
using ProjectBase.Event;
using System.Windows.Threading;
using ProjectCore.Event;
using ProjectCore.Protocol;
using ProjectCore.Config;
using ProjectBase.net;
using ProjectCore.ProjectData;
using ProjectCore.Util;
using System.IO;
using System.Windows.Media.Imaging;
using System.Windows.Resources;

namespace ProjectCore.Service
{
    public class ImageDownloadService : NetServiceBase
    {
        /// <summary>
        /// A shared instance; the public constructor still allows others to be created.
        /// </summary>
        public static readonly ImageDownloadService Current = new ImageDownloadService();

        private HttpEngine engine;

        public ImageDownloadService()
        {
            engine = new HttpEngine();
            engine.DownLoadMode(true);
        }
     
        /// <summary>
        /// A missing result, any error state other than None, or a null stream counts as failure.
        /// The success event carries the stream under CoreConfig.ImageStream, with the original
        /// sender.
        /// </summary>
        private void DownLoadCompleted(object sender, CommonEventArgs e)
        {
            HttpEngineResult result = e.Get<HttpEngineResult>(BaseEventKeys.RequstComplete);
            if (result == null || result.ErrorState != ErrorState.None
                || result.Stream == null)
            {
                PopupUtil.Instance.ShowTip("打开失败！", 0.9, 3000);
                EventDispatcher.FireEvent(null, CoreEventKeys.DownloadImageFailed, null);
                return;
            }
            BitmapImage image = new BitmapImage();
           
            EventDispatcher.FireEvent(sender, CoreEventKeys.DownloadImageComplete, new CommonEventArgs(CoreConfig.ImageStream, result.Stream));
        }

        public void DownImage(object sender, CommonEventArgs e)
        {
            if (e == null)
                return;
            var req = e.Get<ImageDownloadRequst>(BaseEventKeys.Protocol);
            if (req == null || req.url == null)
                return;
            Uri tempUri;

            // new Uri throws on a malformed or relative string, so such a url ends the request
            // silently with no event.
            try
            {
                tempUri = new Uri(req.url);
            }
            catch (Exception)
            {
                return;
            }

            EventDispatcher.FireEvent(req.url, CoreEventKeys.DownloadImageComplete, null);
        }
        #region NetServiceBase成员

        public override void StartEventAccept()
        {
            EventDispatcher.RegisterHandler(CoreEventKeys.DownloadImage, DownImage);
        }

        public override void StopEventAccept()
        {
            EventDispatcher.UnRegisterHandler(CoreEventKeys.DownloadImage, DownImage);
        }

        #endregion
    }
}
