/*
 * Relays the server's replies to four public-share requests: share, list, resave and delete. Once
 * StartEventAccept has registered the handlers, each reply event reaches its handler. The handler
 * reads the typed response from the event arguments and either shows an error tip or refires the
 * same arguments under a matching core event key for other listeners. StopEventAccept removes the
 * same four handlers, so until Start is called, or after Stop, no completion events come from
 * here.
 */
using ProjectBase.Event;
using ProjectCore.Event;
using ProjectCore.Protocol.UserProtocol;
using ProjectCore.Util;

namespace SkyDriveCore.Manage
{
    /// <summary>
    /// 公开文本分享Mange
    /// </summary>
    public class ShareFileMange : ManageBase
    {
        /// <summary>
        /// Created on first use of Current and kept for the rest of the process.
        /// </summary>
        private static ShareFileMange instance;
        private static object _lockHelper = new object();
        public static ShareFileMange Current
        {
            get
            {
                // The outer check skips the lock once the instance exists. The inner check stops
                // two threads that both saw null from each building an instance.
                if (instance == null)
                {
                    lock (_lockHelper)
                    {
                        if (instance == null)
                        {
                            instance = new ShareFileMange();
                        }
                    }
                }
                return instance;
            }
        }

        /// <summary>
        /// The constructor is private, so Current is the only way to get an instance.
        /// </summary>
        private ShareFileMange()
        { }

        /// <summary>
        /// 对文件夹打开权限
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MobilShareComplete(object sender, CommonEventArgs e)
        {
            // With no event arguments the handler ends silently, with no tip and no completion
            // event.
            if (e == null) return;

            var result = e.Get<MobilShareResponse>(BaseEventKeys.Protocol);

            // Any non-empty error ends the handler after the tip, so the completion event fires
            // only when error is null or empty, or when no reply came (its NetErr is passed on).
            // The other three handlers follow the same pattern.
            if (result != null && !string.IsNullOrEmpty(result.error))
            {
                PopupUtil.Instance.ShowTip(result.error, 0.9, 3000);
                return;
            }

            // The original sender and the reply are passed on.
            EventDispatcher.FireEvent(sender, CoreEventKeys.ShareFileComplete, e);
        }

        /// <summary>
        /// 列出公开分享的文件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MobilShareFileListComplete(object sender, CommonEventArgs e)
        {
            if (e == null) return;

            // Each handler reads its own response type under the same Protocol key.
            var result = e.Get<MobilShareFileListResponse>(BaseEventKeys.Protocol);

            if (result != null && !string.IsNullOrEmpty(result.error))
            {
                PopupUtil.Instance.ShowTip(result.error, 0.9, 3000);
                return;
            }

            // Listeners get the original sender and the unchanged arguments, so they can read the
            // list response themselves.
            EventDispatcher.FireEvent(sender, CoreEventKeys.ShareFileListComplete, e);
        }

        /// <summary>
        /// 转存公开分享的文件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MobilShareFileResaveComplete(object sender, CommonEventArgs e)
        {
            if (e == null) return;

            var result = e.Get<MobilShareResaveResponse>(BaseEventKeys.Protocol);

            if (result != null && !string.IsNullOrEmpty(result.error))
            {
                PopupUtil.Instance.ShowTip(result.error, 0.9, 3000);
                return;
            }

            EventDispatcher.FireEvent(sender, CoreEventKeys.ShareFileResaveComplete, e);
        }

        /// <summary>
        /// 删除公开的文件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MobilShareFileDeleteComplete(object sender, CommonEventArgs e)
        {
            if (e == null) return;

            var result = e.Get<MobilShareRemoveResponse>(BaseEventKeys.Protocol);

            if (result != null && !string.IsNullOrEmpty(result.error))
            {
                PopupUtil.Instance.ShowTip(result.error, 0.9, 3000);
                return;
            }

            EventDispatcher.FireEvent(sender, CoreEventKeys.ShareFileDeleteComplete, e);
        }

        /// <summary>
        /// Call this before the share requests are sent; replies that arrive earlier have no
        /// handler here and produce no completion event.
        /// </summary>
        public void StartEventAccept()
        {
            EventDispatcher.RegisterHandler(CoreEventKeys.MobilShareComplete, MobilShareComplete);
            EventDispatcher.RegisterHandler(CoreEventKeys.MobilShareFileListComplete, MobilShareFileListComplete);
            EventDispatcher.RegisterHandler(CoreEventKeys.MobilShareFileResaveComplete, MobilShareFileResaveComplete);
            EventDispatcher.RegisterHandler(CoreEventKeys.MobilShareFileDeleteComplete, MobilShareFileDeleteComplete);
        }

        /// <summary>
        /// Removes the handlers that StartEventAccept added, so the two are meant to be called as a
        /// pair.
        /// </summary>
        public void StopEventAccept()
        {
            EventDispatcher.UnRegisterHandler(CoreEventKeys.MobilShareComplete, MobilShareComplete);
            EventDispatcher.UnRegisterHandler(CoreEventKeys.MobilShareFileListComplete, MobilShareFileListComplete);
            EventDispatcher.UnRegisterHandler(CoreEventKeys.MobilShareFileResaveComplete, MobilShareFileResaveComplete);
            EventDispatcher.UnRegisterHandler(CoreEventKeys.MobilShareFileDeleteComplete, MobilShareFileDeleteComplete);
        }
    }
}
