/*
 * Covers the app lifecycle as the phone host raises it: deactivation and activation, closing and
 * relaunch, an offline start, and the two ways of signing out. LoginAndOpenDocs prepares a
 * signed-in session with a two-level folder tree: the root, plus 我的文档 listed with two files. Tests
 * then raise host events, drop in-memory state where a new process would lose it, and check what
 * ApplicationDatas.Current and isolated storage hold afterwards. View-model commands are run on
 * the restored objects to show they still work.
 */
using System.Collections.ObjectModel;
using System.IO;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Phone.Net.NetworkInformation;
using Microsoft.Phone.Shell;
using ProjectBase.Event;
using ProjectBase.Util;
using ProjectCore.Config;
using ProjectCore.Event;
using ProjectCore.Model;
using ProjectCore.mvvm;
using ProjectCore.Protocol.UserProtocol;
using ProjectCore.Util;
using SkyDriveCore.AppFarm;
using SkyDriveCore.Event;
using SkyDriveCore.ViewModel;
using Xunit;

namespace SkyDrive.Tests
{
    /// <summary>Tombstone and restore, settings, clear user and logout (J29, J30), as the phone host raises the lifecycle.</summary>
    public class LifecycleTests
    {
        /// <summary>
        /// Reads Files on the UI thread and returns null when the folder is unlisted or holds no
        /// entry of that type and name. It does not wait, so callers wait first or expect the data
        /// to be present already.
        /// </summary>
        private static T Row<T>(FloderInfo folder, string name) where T : FileInfoBase<FloderInfo>
        {
            T row = null;
            AppHost.UI(() => row = folder.Files == null ? null : folder.Files.OfType<T>().FirstOrDefault(f => f.Name == name));
            return row;
        }

        /// <summary>A folder row tapped as the list page does: the item is the sender's DataContext.</summary>
        private static void Tap(FolderViewModel folders, FloderInfo folder)
        {
            AppHost.UI(() => folders.ItemTap.Execute(new ExCommandParameter { Sender = new Border { DataContext = folder } }));
        }

        /// <summary>Logs in an account holding top.txt in the root and a.txt, b.txt in 我的文档, and opens 我的文档.</summary>
        private static void LoginAndOpenDocs(string account)
        {
            // Seeds top.txt in area 1 and two files in area 2, all at the top level. The area 2
            // files are the ones listed inside 我的文档.
            var user = AppHost.Server.UserByAccount(account);
            AppHost.Server.AddFile(user, 1, 0, "top.txt", new byte[] { 1 });
            AppHost.Server.AddFile(user, 2, 0, "a.txt", new byte[] { 2 });
            AppHost.Server.AddFile(user, 2, 0, "b.txt", new byte[] { 3 });
            AppHost.Launch(true);
            Assert.True(AppHost.WaitFor(() => AppHost.Page == NavigaitonEventKeys.Login));
            AppHost.TypeLogin(account, "secret1");
            var folders = AppHost.Model<FolderViewModel>();
            var root = ApplicationDatas.Current.RootFloder;
            // Waits for both the root file and the 我的文档 entry, so the lookup that follows finds
            // the folder.
            Assert.True(AppHost.WaitFor(() => folders.Floder == root && Row<SdFileInfo>(root, "top.txt") != null && Row<FloderInfo>(root, "我的文档") != null));
            var docs = Row<FloderInfo>(root, "我的文档");
            Tap(folders, docs);
            // Waits until both area 2 files are listed, so there is a second level for the caller
            // to save and restore.
            Assert.True(AppHost.WaitFor(() => docs.Files != null && docs.Files.Count == 2));
        }

        [Fact]
        public void DeactivateAndActivateRestoresListsAndFolderTreeWithWorkingBack()
        {
            string account = AppHost.NewAccount();
            LoginAndOpenDocs(account);
            var folders = AppHost.Model<FolderViewModel>();
            var datas = ApplicationDatas.Current;
            var oldRoot = datas.RootFloder;
            // Kept so the restore can be shown to refill this same collection rather than swap in
            // a new one.
            var downloads = datas.DownLoadData;
            AppHost.UI(() =>
            {
                // Paused with 3 bytes received, so the restore has to keep both the status and the
                // progress.
                datas.DownLoadData.Add(new DownLoadItem("7", "http://127.0.0.1/7", "p\\7", "half.txt") { Status = DownLoadStaus.Pause, ReceivedBytes = 3 });
                datas.DownLoadComplete.Add(new DownLoadItem("8", "http://127.0.0.1/8", "p\\8", "done.txt") { Status = DownLoadStaus.Finish });
                // MsgList below holds two entry types, so the restore must keep each concrete
                // type.
                datas.DeleteItems = new ObservableCollection<DownLoadItem> { new DownLoadItem("9", "http://127.0.0.1/9", "p\\9", "del.txt") };
                datas.NoteList.Add(new NoteInfo { nid = "n1", title = "note" });
                datas.FriendList.Add(new FriendInfo { user_id = "f1", user_name = "friend" });
                datas.CircleList.Add(new CircleInfo { gid = "g1", name = "circle" });
                datas.MsgList.Add(new MsgInfo { msg_id = "m1", subject = "hi" });
                datas.MsgList.Add(new SysMsgInfo { notice_id = "s1" });
            });

            AppHost.UI(() => PhoneApplicationService.Current.RaiseDeactivated());
            // The tombstoned process loses what it held in memory and its services; only the saved files are left.
            AppHost.UI(() => { ApplicationService.ApplicationStopService(); datas.ClearAllData(); });
            // Confirms the clear really emptied the data, so everything checked after activation
            // came from the saved files.
            Assert.Empty(datas.DownLoadData);
            AppHost.UI(() => PhoneApplicationService.Current.RaiseActivated(false));

            var root = datas.RootFloder;
            Assert.NotSame(oldRoot, root);
            // Compares the entries by type name plus name, for example SdFileInfotop.txt, so a
            // file and a folder with the same name would not match each other.
            Assert.Equal(oldRoot.Files.Select(f => f.GetType().Name + f.Name), root.Files.Select(f => f.GetType().Name + f.Name));
            Assert.Same(downloads, datas.DownLoadData);
            var half = datas.DownLoadData.Single();
            // 3L, not 3: the values are compared as boxed objects, and a boxed int does not equal
            // the boxed long in ReceivedBytes.
            Assert.Equal(new object[] { "7", "half.txt", DownLoadStaus.Pause, 3L }, new object[] { half.Id, half.Name, half.Status, half.ReceivedBytes });
            Assert.Equal("done.txt", datas.DownLoadComplete.Single().Name);
            Assert.Equal("del.txt", datas.DeleteItems.Single().Name);
            Assert.Equal("note", datas.NoteList.Single().title);
            Assert.Equal("friend", datas.FriendList.Single().user_name);
            Assert.Equal("circle", datas.CircleList.Single().name);
            Assert.Equal(new[] { "MsgInfo:m1", "SysMsgInfo:s1" }, datas.MsgList.Select(m => m.GetType().Name + ":" + m.id));
            Assert.Equal(account, datas.UserInfo.email);

            var docs = Row<FloderInfo>(root, "我的文档");
            Tap(folders, docs);
            // Tapping and then Back run on the restored objects, so the rebuilt tree works with
            // navigation.
            Assert.Same(docs, folders.Floder);
            AppHost.UI(() => folders.Back.Execute(null));
            Assert.Same(root, folders.Floder);

            // Answers the next message box with OK, in case the delete asks for confirmation.
            MessageBox.NextResult = MessageBoxResult.OK;
            AppHost.UI(() => folders.DeleteFile.Execute(new ExCommandParameter { Parameter = Row<SdFileInfo>(docs, "a.txt") }));
            // Checked without waiting: the entry leaves the client list as the command runs, and
            // the server side is awaited after.
            Assert.Equal(new[] { "b.txt" }, docs.Files.Select(f => f.Name));
            var user = AppHost.Server.UserByAccount(account);
            // Server records are read under Server.Sync, since the server's request handling
            // changes them.
            Assert.True(AppHost.WaitFor(() => { lock (AppHost.Server.Sync) return user.Files.Single(f => f.Name == "a.txt").Deleted; }));
        }

        [Fact]
        public void ActivatedInAFreshProcessRestoresThenRefreshListsAndNotesReachTheNoteUrl()
        {
            string account = AppHost.NewAccount();
            LoginAndOpenDocs(account);
            AppHost.UI(() => PhoneApplicationService.Current.RaiseDeactivated());
            CoreConfig.NoteUrl = null; // a new process holds none of the login reply's URLs
            AppHost.Launch(false, true);
            // The signed-in account name comes back from storage, even though this launch did not
            // type a login.
            Assert.Equal(account, ApplicationDatas.Current.CurrentUserName);
            var folders = AppHost.Model<FolderViewModel>();
            AppHost.UI(() => folders.MyFilesTap.Execute(null));
            // The file is renamed on the server only, so seeing the new name proves a real refresh
            // went out with the restored session.
            lock (AppHost.Server.Sync) AppHost.Server.UserByAccount(account).Files.Single(f => f.Name == "top.txt").Name = "renamed.txt";
            AppHost.UI(() => folders.RefreshListData.Execute(null));
            Assert.True(AppHost.WaitFor(() => Row<SdFileInfo>(folders.Floder, "renamed.txt") != null));

            var note = new NoteInfo { content = "after restore" };
            AppHost.UI(() => EventDispatcher.FireEvent(SkyDriveEvent.NewNote, new CommonEventArgs(BaseEventKeys.Protocol, note)));
            // The server's reply fills nid, so the note request reached a working note URL even
            // though NoteUrl was cleared above.
            Assert.True(AppHost.WaitFor(() => !string.IsNullOrEmpty(note.nid)));
        }

        [Fact]
        public void AutoLoginOffOpensLoginPageOnRelaunchAndActivatedBoxSurvives()
        {
            string account = AppHost.NewAccount();
            // The sync box is activated on the server, and login copies that into the local
            // settings.
            AppHost.Server.SetSyncBoxActivated(account, true);
            AppHost.Launch(true);
            Assert.True(AppHost.WaitFor(() => AppHost.Page == NavigaitonEventKeys.Login));
            AppHost.TypeLogin(account, "secret1");
            Assert.True(AppHost.WaitFor(() => ApplicationDatas.Current.Setting.IsActivatedSyncBox));
            var user = AppHost.Model<UserModel>();
            AppHost.UI(() => user.AutoLogin = false);
            // Closing saves the AutoLogin choice and the settings for the next launch.
            AppHost.UI(() => PhoneApplicationService.Current.RaiseClosing());

            AppHost.Launch(false);
            Assert.True(AppHost.WaitFor(() => AppHost.Page == NavigaitonEventKeys.Login));
            Assert.False(AppHost.Model<UserModel>().AutoLogin);
            Assert.True(ApplicationDatas.Current.Setting.IsActivatedSyncBox);
            // No logging-in popup and no user info means the relaunch stopped at the login page
            // instead of signing in.
            Assert.DoesNotContain(AppHost.Popups, p => p.Contains(StringResource.Loging));
            Assert.Null(ApplicationDatas.Current.UserInfo.email);
        }

        [Fact]
        public void ClearUserAndLogoutSaveTheUserBlankTheAccountAndOpenLoginPage()
        {
            string account = AppHost.LoginNew();
            var sync = AppHost.Model<SyncViewModel>();
            // Runs the same checks for the clear-user command and for a Logout event, logging back
            // in after each one.
            foreach (var signOut in new System.Action[]
            {
                () => AppHost.Model<UserInfoModel>().ClearUserCommand.Execute(null),
                () => EventDispatcher.FireEvent(null, CoreEventKeys.Logout, new CommonEventArgs())
            })
            {
                // Snapshot used to detect that SyncViewModel switched to the new sync root.
                var oldSync = sync.SyncData;
                AppHost.UI(signOut);
                Assert.True(AppHost.WaitFor(() => AppHost.Page == NavigaitonEventKeys.Login));
                // ClearUser fires once the name and password are blanked; SyncViewModel then shows the new root.
                Assert.True(AppHost.WaitFor(() => sync.SyncData != oldSync && sync.SyncData == ApplicationDatas.Current.SyncRoot));
                Assert.Equal("", IsolatedStorageHelper.Get<string>(ApplicationConfig.CurrentUserName));
                Assert.Equal("", IsolatedStorageHelper.Get<string>(ApplicationConfig.CurrentPassword));
                Assert.Equal("", ApplicationDatas.Current.CurrentUserName);
                Assert.Null(ApplicationDatas.Current.UserInfo.email);
                Assert.Null(ApplicationDatas.Current.RootFloder.Files);
                // The user's data is saved as it stood before the reset.
                var saved = TombstoneUtil.Restore<LoginResponse>(Path.Combine(account, ApplicationConfig.UserInfoFileName));
                Assert.Equal(account, saved.email);
                // Deletes the saved file, so the next pass's check can only read a file written by
                // that pass's sign-out.
                using (var store = IsolatedStorageFile.GetUserStoreForApplication()) store.DeleteFile(account + "/" + ApplicationConfig.UserInfoFileName);

                AppHost.TypeLogin(account, "secret1");
                // Logging back in restores a signed-in main page, so the next pass starts from the
                // same state.
                Assert.True(AppHost.WaitFor(() => ApplicationDatas.Current.UserInfo.email == account && AppHost.Page == NavigaitonEventKeys.MainPage));
            }
        }

        [Fact]
        public void OfflineStartRestoresTheSavedDataInsteadOfLoggingIn()
        {
            string account = AppHost.NewAccount();
            LoginAndOpenDocs(account);
            // The root's names are taken while online, then compared with what the offline launch
            // restores.
            var names = ApplicationDatas.Current.RootFloder.Files.Select(f => f.Name).ToArray();
            AppHost.UI(() => PhoneApplicationService.Current.RaiseClosing());
            try
            {
                DeviceNetworkInformation.IsNetworkAvailable = false;
                AppHost.Launch(false);
                Assert.True(AppHost.WaitFor(() => ApplicationDatas.Current.UserInfo.email == account));
                Assert.True(AppHost.WaitFor(() => ApplicationDatas.Current.RootFloder.Files != null));
                Assert.Equal(names, ApplicationDatas.Current.RootFloder.Files.Select(f => f.Name));
                // The nested 我的文档 listing is restored too, not only the root's entries.
                Assert.Equal(2, Row<FloderInfo>(ApplicationDatas.Current.RootFloder, "我的文档").Files.Count);
                Assert.Equal(NavigaitonEventKeys.MainPage, AppHost.Page);
                Assert.DoesNotContain(AppHost.Popups, p => p.Contains(StringResource.Loging));
            }
            finally
            {
                // Network availability is a global flag, so it is switched back on even if an
                // assertion fails.
                DeviceNetworkInformation.IsNetworkAvailable = true;
            }
        }
    }
}
