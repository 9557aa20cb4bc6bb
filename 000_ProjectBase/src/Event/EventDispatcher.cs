using System;
using System.Collections.Generic;
using System.Windows;
using Microsoft.Phone.Controls;

namespace ProjectBase.Event
{
    /// <summary>
    /// Global publish/subscribe bus. An event is the pair (keyType, key); the overloads without a
    /// key type use BaseEventKeys.DefaultKeyType. The same handler may be registered more than once
    /// and then runs once per registration. FireEvent runs the handlers synchronously on the
    /// caller's thread, over a snapshot, so handlers may (un)register while an event is fired.
    /// </summary>
    public static class EventDispatcher
    {
        private static readonly object sync = new object();
        private static readonly Dictionary<string, List<Handler>> handlers = new Dictionary<string, List<Handler>>();

        /// <summary>
        /// The sender of the last NavigationEvent to each page uri (exactly the NavigateKey text,
        /// query included), so the destination page can read the object it was opened for.
        /// Written on the UI thread just before the navigation starts.
        /// </summary>
        public static readonly Dictionary<string, object> NavigationParameters = new Dictionary<string, object>();

        private static string MakeKey(string keyType, string key)
        {
            return keyType + "\n" + key;
        }

        public static void RegisterHandler(string key, Handler handler)
        {
            RegisterHandler(BaseEventKeys.DefaultKeyType, key, handler);
        }

        public static void RegisterHandler(string keyType, string key, Handler handler)
        {
            if (handler == null)
            {
                return;
            }
            string k = MakeKey(keyType, key);
            lock (sync)
            {
                List<Handler> list;
                if (!handlers.TryGetValue(k, out list))
                {
                    list = new List<Handler>();
                    handlers.Add(k, list);
                }
                list.Add(handler);
            }
        }

        /// <summary>
        /// Drops every handler registered on key (default key type).
        /// </summary>
        public static void UnRegisterHandler(string key)
        {
            lock (sync)
            {
                handlers.Remove(MakeKey(BaseEventKeys.DefaultKeyType, key));
            }
        }

        public static void UnRegisterHandler(string key, Handler handler)
        {
            UnRegisterHandler(BaseEventKeys.DefaultKeyType, key, handler);
        }

        /// <summary>
        /// Removes one registration of handler (same target and method).
        /// </summary>
        public static void UnRegisterHandler(string keyType, string key, Handler handler)
        {
            if (handler == null)
            {
                return;
            }
            string k = MakeKey(keyType, key);
            lock (sync)
            {
                List<Handler> list;
                if (handlers.TryGetValue(k, out list))
                {
                    list.Remove(handler);
                    if (list.Count == 0)
                    {
                        handlers.Remove(k);
                    }
                }
            }
        }

        public static void FireEvent(string key, CommonEventArgs e)
        {
            FireEvent(null, BaseEventKeys.DefaultKeyType, key, e);
        }

        public static void FireEvent(object sender, string key)
        {
            FireEvent(sender, BaseEventKeys.DefaultKeyType, key, null);
        }

        public static void FireEvent(object sender, string key, CommonEventArgs e)
        {
            FireEvent(sender, BaseEventKeys.DefaultKeyType, key, e);
        }

        /// <summary>
        /// Passes sender and e unchanged to every handler of (keyType, key). Exceptions of a
        /// handler propagate to the caller. No handler: nothing happens.
        /// </summary>
        public static void FireEvent(object sender, string keyType, string key, CommonEventArgs e)
        {
            Handler[] snapshot;
            lock (sync)
            {
                List<Handler> list;
                if (!handlers.TryGetValue(MakeKey(keyType, key), out list))
                {
                    return;
                }
                snapshot = list.ToArray();
            }
            foreach (Handler handler in snapshot)
            {
                handler(sender, e);
            }
        }

        /// <summary>
        /// Navigates the root PhoneApplicationFrame to the relative uri under
        /// BaseEventKeys.NavigateKey, on the UI thread, and keeps sender in NavigationParameters
        /// under that uri text.
        /// </summary>
        public static void NavigationEvent(object sender, CommonEventArgs e)
        {
            if (e == null)
            {
                return;
            }
            string url = e.Get<string>(BaseEventKeys.NavigateKey);
            if (string.IsNullOrEmpty(url))
            {
                return;
            }
            Deployment.Current.Dispatcher.BeginInvoke(() =>
            {
                NavigationParameters[url] = sender;
                PhoneApplicationFrame frame = Application.Current == null ? null : Application.Current.RootVisual as PhoneApplicationFrame;
                if (frame != null)
                {
                    frame.Navigate(new Uri(url, UriKind.Relative));
                }
            });
        }
    }
}
