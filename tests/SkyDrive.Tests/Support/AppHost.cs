using System;
using System.Collections.Generic;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls.Primitives;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using PhoneHost;
using ProjectBase.Event;
using ProjectBase.Util;
using SkyDriveCore;
using SkyDriveCore.AppFarm;
using SkyDriveCore.ViewModel;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SkyDrive.Tests
{
    /// <summary>
    /// Runs the app as PhoneHost does, against one CloudServer for the whole run. Launch is a new
    /// start of the app process: the old App's view models and the services are unregistered and
    /// the in-memory data and settings dropped; isolated storage is kept unless cleared. With
    /// activated it raises Activated (not preserved), as for a tombstoned app, instead of Launching.
    /// </summary>
    public static class AppHost
    {
        public static readonly CloudServer.CloudServer Server;
        private static readonly List<string> popups = new List<string>();
        private static int counter;

        static AppHost()
        {
            Phone.Print = s => { };
            Server = Phone.StartServer();
            Popup.Shown += p => { lock (popups) popups.Add(Phone.TextOf(p.Child)); };
        }

        public static App App { get { return Phone.App; } }

        public static PhoneApplicationFrame Frame { get { return (PhoneApplicationFrame)App.RootVisual; } }

        public static string Page
        {
            get { string page = null; UI(() => page = Frame.CurrentSource == null ? null : Frame.CurrentSource.ToString()); return page; }
        }

        public static T Model<T>() { return Phone.Model<T>(typeof(T).Name); }

        public static void UI(Action action) { Phone.UI(action); }

        public static bool WaitFor(Func<bool> condition, int milliseconds = 10000) { return Phone.WaitFor(condition, milliseconds); }

        public static App Launch(bool clearStorage, bool activated = false)
        {
            UI(() =>
            {
                if (Phone.App != null)
                {
                    ApplicationService.ApplicationStopService();
                    var vms = new HashSet<object>(new[] { "UserModel", "UserInfoModel", "FolderViewModel", "SyncViewModel", "DownloadViewMode", "NoteViewModel", "CircleViewModel" }.Select(k => Phone.App.Resources[k]));
                    var table = (Dictionary<string, List<Handler>>)typeof(EventDispatcher).GetField("handlers", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
                    lock (table)
                        foreach (var list in table.Values)
                            list.RemoveAll(h => h.Target != null && (vms.Contains(h.Target) || vms.Any(vm => h.Target.GetType().DeclaringType == vm.GetType())));
                }
                typeof(PhoneApplicationService).GetField("current", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
                typeof(IsolatedStorageHelper).GetField("settings", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
                if (clearStorage)
                    IsolatedStorageFile.GetUserStoreForApplication().Remove();
                ApplicationDatas.Current = new ApplicationDatas();
                MessageBox.NextResult = MessageBoxResult.OK;
            });
            ClearPopups();
            return Phone.Launch(activated);
        }

        /// <summary>A new account on the server.</summary>
        public static string NewAccount(string password = "secret1")
        {
            string account = "user" + (++counter) + "_" + Guid.NewGuid().ToString("N").Substring(0, 6) + "@example.com";
            Server.AddUser(account, password);
            return account;
        }

        /// <summary>A fresh install: launch, type the account on the login page, tap login, wait for the root listing.</summary>
        public static string LoginNew(string password = "secret1")
        {
            string account = NewAccount(password);
            Launch(true);
            Assert.True(WaitFor(() => Page == SkyDriveCore.Event.NavigaitonEventKeys.Login));
            TypeLogin(account, password);
            var folders = Model<FolderViewModel>();
            Assert.True(WaitFor(() => folders.Floder != null && folders.Floder.Files != null && folders.Floder.Files.Count > 0));
            return account;
        }

        public static void TypeLogin(string account, string password)
        {
            var user = Model<UserModel>();
            UI(() => { user.UserName = account; user.Password = password; user.LoginCommand.Execute(null); });
        }

        public static void ClearPopups() { lock (popups) popups.Clear(); }

        /// <summary>Waits until a popup with this text was shown.</summary>
        public static bool WaitPopup(string text, int milliseconds = 10000)
        {
            return WaitFor(() => { lock (popups) return popups.Any(p => p.Contains(text)); }, milliseconds);
        }

        public static string[] Popups { get { lock (popups) return popups.ToArray(); } }

        /// <summary>A started HttpListener on a free loopback port; url is its base, without the last slash.</summary>
        public static System.Net.HttpListener Listen(out string url)
        {
            var probe = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
            probe.Start();
            url = "http://127.0.0.1:" + ((System.Net.IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            var listener = new System.Net.HttpListener();
            listener.Prefixes.Add(url + "/");
            listener.Start();
            return listener;
        }
    }
}
