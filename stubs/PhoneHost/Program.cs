// The phone host: a short example that does the phone's part and no more (it is not the phone). It
// starts the cloud service stand-in on 127.0.0.1, points every CoreConfig URL at it, runs the UI
// dispatcher, creates the app's own App class, raises Launching, prints each page the frame
// navigates to and each popup text, and, given an account and a password, logs in as the login
// page's user would.
using System;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using ProjectCore.Config;
using ProjectCore.Util;
using SkyDriveCore;
using SkyDriveCore.ViewModel;

namespace PhoneHost
{
    public static class Phone
    {
        public static CloudServer.CloudServer Server;
        public static App App;
        public static Action<string> Print = Console.WriteLine;

        /// <summary>Starts CloudServer and points every CoreConfig URL at it.</summary>
        public static CloudServer.CloudServer StartServer()
        {
            Server = new CloudServer.CloudServer { PrivateKey = CoreConfig.PrivateKey };
            Server.Start();
            string b = Server.BaseUrl;
            CoreConfig.CommonUrl = b + "/wp";
            CoreConfig.UploadUrl = b + "/upload";
            CoreConfig.FriendListUrl = b + "/my/proapi/";
            CoreConfig.BoxCommonUrl = b + "/box";
            CoreConfig.FeedBackUrl = b + "/feedback/?ct--feedback--ac--do_ask";
            CoreConfig.MsgUrl = b + "/msg/proapi";
            CoreConfig.CircleUrl = " " + b + "/circle/proapi/";
            CoreConfig.CircleResaveUrl = b + "/api/msg/api.php?ac=qsave";
            return Server;
        }

        /// <summary>Creates App on the UI thread and raises Launching, as the phone does, or Activated (not preserved) for a tombstoned app coming back.</summary>
        public static App Launch(bool activated = false)
        {
            UI(() =>
            {
                App = new App();
                var frame = (PhoneApplicationFrame)App.RootVisual;
                frame.Navigated += (s, e) => Print("page: " + frame.CurrentSource);
                if (activated) PhoneApplicationService.Current.RaiseActivated(false);
                else PhoneApplicationService.Current.RaiseLaunching();
            });
            return App;
        }

        public static T Model<T>(string name) { return (T)App.Resources[name]; }

        /// <summary>Runs an action on the UI thread and waits for it.</summary>
        public static void UI(Action action) { Deployment.Current.Dispatcher.Invoke(action); }

        /// <summary>Waits until the condition, read on the UI thread, holds.</summary>
        public static bool WaitFor(Func<bool> condition, int milliseconds = 10000)
        {
            var end = DateTime.Now.AddMilliseconds(milliseconds);
            while (DateTime.Now < end)
            {
                bool done = false;
                UI(() => done = condition());
                if (done) return true;
                Thread.Sleep(20);
            }
            return false;
        }

        /// <summary>The texts of a popup's content: the non-empty TextBlocks among its named fields.</summary>
        public static string TextOf(object content)
        {
            if (content == null) return "";
            var message = content.GetType().GetProperty("Message");
            if (message != null) return (string)message.GetValue(content);
            return string.Join(" ", content.GetType().GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public)
                .Select(f => f.GetValue(content)).OfType<TextBlock>().Select(t => t.Text).Where(t => !string.IsNullOrEmpty(t)));
        }
    }

    public static class Program
    {
        public static int Main(string[] args)
        {
            var server = Phone.StartServer();
            Popup.Shown += p => Phone.Print("popup: " + Phone.TextOf(p.Child));
            if (args.Length >= 2)
                server.AddUser(args[0], args[1]);
            Phone.Launch();
            var frame = (PhoneApplicationFrame)Phone.App.RootVisual;
            var folders = Phone.Model<FolderViewModel>("FolderViewModel");
            Func<bool> listed = () => folders.Floder != null && folders.Floder.Files != null && folders.Floder.Files.Count > 0;
            Func<bool> atLogin = () => frame.CurrentSource != null && frame.CurrentSource.ToString() == SkyDriveCore.Event.NavigaitonEventKeys.Login;
            Phone.WaitFor(() => listed() || (atLogin() && (PopupUtil.Instance.popup == null || !PopupUtil.Instance.popup.IsOpen)), 5000);
            if (args.Length >= 2 && !listed() && atLogin())
            {
                var user = Phone.Model<UserModel>("UserModel");
                Phone.UI(() => { user.UserName = args[0]; user.Password = args[1]; user.LoginCommand.Execute(null); });
            }
            if (args.Length >= 2)
            {
                if (Phone.WaitFor(listed))
                    Phone.UI(() => { foreach (var f in folders.Floder.Files) Phone.Print("  " + f.Name); });
                else
                    Phone.Print("no root listing");
            }
            Thread.Sleep(500);
            server.Stop();
            return 0;
        }
    }
}
