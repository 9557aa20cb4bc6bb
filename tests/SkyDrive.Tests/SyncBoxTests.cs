/*
 * Tests the sync box pages through SyncViewModel, reached from the main page by FolderViewModel's
 * SyncBoxTap. Each test seeds a new account on the server with an activation flag and with folders
 * and files by path, such as "/" and "/docs/". OpenBox then logs in on a cleared launch and taps
 * into the box view. Rows are SyncFileInfo objects under ApplicationDatas.Current.SyncRoot, and
 * Row and Run reach them and the commands on the UI thread. Folder rows have Type "d" and file
 * rows "f". The tests cover paging by 20 up to Total, back navigation, confirmed delete, queued
 * download into isolated storage, and restore after tombstoning.
 */
using System.IO;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Text;
using System.Windows;
using Microsoft.Phone.Shell;
using ProjectCore.Model;
using ProjectCore.mvvm;
using SkyDriveCore.AppFarm;
using SkyDriveCore.Event;
using SkyDriveCore.ViewModel;
using Xunit;

namespace SkyDrive.Tests
{
    /// <summary>The sync box (J20): activation, browse, paging, back, delete, download, restore.</summary>
    public class SyncBoxTests
    {
        /// <summary>Logs in an account whose box was set up first, then opens the box as the main page's tile does.</summary>
        private static SyncViewModel OpenBox(string account, bool activated)
        {
            // Clearing storage ensures that no box tree saved by an earlier test is restored.
            AppHost.Launch(true);
            Assert.True(AppHost.WaitFor(() => AppHost.Page == NavigaitonEventKeys.Login));
            AppHost.TypeLogin(account, "secret1");
            var folders = AppHost.Model<FolderViewModel>();
            Assert.True(AppHost.WaitFor(() => folders.Floder != null && folders.Floder.Files != null && folders.Floder.Files.Count > 0));
            // The tap must wait until the activation setting loaded from the server matches the
            // expected value, because the box view reads it.
            Assert.True(AppHost.WaitFor(() => ApplicationDatas.Current.Setting.IsActivatedSyncBox == activated));
            var sync = AppHost.Model<SyncViewModel>();
            AppHost.UI(() => folders.SyncBoxTap.Execute(null));
            Assert.True(AppHost.WaitFor(() => AppHost.Page == NavigaitonEventKeys.SyncBoxView));
            return sync;
        }

        /// <summary>
        /// Passes the row as Parameter, which is where the sync commands take their item.
        /// </summary>
        private static void Run(ActionCommand<object> command, object item)
        {
            AppHost.UI(() => command.Execute(new ExCommandParameter { Parameter = item }));
        }

        private static SyncFileInfo Row(SyncFileInfo folder, string name)
        {
            SyncFileInfo row = null;
            // Returns null when the folder has not loaded its rows yet.
            AppHost.UI(() => row = folder.Files == null ? null : folder.Files.FirstOrDefault(f => f.Name == name));
            return row;
        }

        [Fact]
        public void RootListsOpensFolderAndBackGoesToParentThenMainPage()
        {
            string account = AppHost.NewAccount();
            AppHost.Server.SetSyncBoxActivated(account, true);
            AppHost.Server.AddSyncFolder(account, "/", "docs");
            AppHost.Server.AddSyncFile(account, "/", "r.txt", new byte[] { 1, 2, 3 });
            AppHost.Server.AddSyncFile(account, "/docs/", "a.txt", new byte[] { 4 });
            var sync = OpenBox(account, true);
            var root = ApplicationDatas.Current.SyncRoot;
            // The root lists the docs folder and r.txt, so Total is 2.
            Assert.True(AppHost.WaitFor(() => root.Files != null && root.Files.Count == 2));
            Assert.Same(root, sync.SyncData);
            Assert.Equal(2, root.Total);
            var docs = Row(root, "docs");
            Assert.Equal("d", docs.Type);
            Assert.Equal("f", Row(root, "r.txt").Type);
            // Size_L is the file's size in bytes: the 3 bytes seeded above.
            Assert.Equal(3, Row(root, "r.txt").Size_L);

            // Load-more right after the tap, while the folder's first page is on the way, asks for nothing.
            AppHost.UI(() => { sync.ItemTap.Execute(new ExCommandParameter { Parameter = docs }); sync.AddNewData.Execute(null); });
            // ItemTap makes docs current at once, before its first page arrives.
            Assert.Same(docs, sync.SyncData);
            Assert.True(AppHost.WaitFor(() => docs.Files != null && docs.Files.Count == 1));
            // For a full second the count stays at 1, showing that the early load-more did not add
            // a page or duplicate the row.
            Assert.False(AppHost.WaitFor(() => docs.Files.Count != 1, 1000));
            Assert.Equal("/docs/", Row(docs, "a.txt").ParentFloderPath);

            // Tapping a file row does not open anything, so the current folder stays docs.
            Run(sync.ItemTap, Row(root, "r.txt"));
            Assert.Same(docs, sync.SyncData);
            // Back returns to the parent folder. Back from the root leaves the box for the main
            // page.
            Run(sync.Back, null);
            Assert.Same(root, sync.SyncData);
            Run(sync.Back, null);
            Assert.True(AppHost.WaitFor(() => AppHost.Page == NavigaitonEventKeys.MainPage));
        }

        [Fact]
        public void AddNewDataPagesPastTwentyStopsAtTotalAndRefreshReplaces()
        {
            string account = AppHost.NewAccount();
            AppHost.Server.SetSyncBoxActivated(account, true);
            // Two-digit names f00 to f24 so that the expected order matches the name order checked
            // below.
            for (int i = 0; i < 25; i++)
                AppHost.Server.AddSyncFile(account, "/", "f" + i.ToString("00") + ".txt", new byte[] { (byte)i });
            var sync = OpenBox(account, true);
            var root = ApplicationDatas.Current.SyncRoot;
            // The first page holds 20 rows, while Total already reports all 25.
            Assert.True(AppHost.WaitFor(() => root.Files != null && root.Files.Count == 20));
            Assert.Equal(25, root.Total);

            Run(sync.AddNewData, null);
            Assert.True(AppHost.WaitFor(() => root.Files.Count == 25));
            Assert.Equal(Enumerable.Range(0, 25).Select(i => "f" + i.ToString("00") + ".txt"), root.Files.Select(f => f.Name));
            // A further load-more once all 25 rows are loaded asks for nothing, so the count holds
            // for 1.5 seconds.
            Run(sync.AddNewData, null);
            Assert.False(AppHost.WaitFor(() => root.Files.Count != 25, 1500));

            // After Refresh the root holds the same 25 names in order, with no appended
            // duplicates.
            Run(sync.Refresh, null);
            Assert.True(AppHost.WaitPopup(StringResource.RefreshOk));
            string[] names = null;
            AppHost.UI(() => names = root.Files.Select(f => f.Name).ToArray());
            Assert.Equal(Enumerable.Range(0, 25).Select(i => "f" + i.ToString("00") + ".txt"), names);
        }

        [Fact]
        public void DeleteAsksFirstAndRemovesTheRowOnOk()
        {
            string account = AppHost.NewAccount();
            AppHost.Server.SetSyncBoxActivated(account, true);
            AppHost.Server.AddSyncFile(account, "/", "keep.txt", new byte[] { 1 });
            AppHost.Server.AddSyncFile(account, "/", "gone.txt", new byte[] { 2 });
            var sync = OpenBox(account, true);
            var root = ApplicationDatas.Current.SyncRoot;
            Assert.True(AppHost.WaitFor(() => root.Files != null && root.Files.Count == 2));
            var gone = Row(root, "gone.txt");

            // On Cancel the row stays and the server still holds both entries.
            MessageBox.NextResult = MessageBoxResult.Cancel;
            Run(sync.DeleteFile, gone);
            Assert.False(AppHost.WaitFor(() => root.Files.Count != 2, 1500));
            lock (AppHost.Server.Sync) Assert.Equal(2, AppHost.Server.UserByAccount(account).Box.Count);

            MessageBox.NextResult = MessageBoxResult.OK;
            Run(sync.DeleteFile, gone);
            Assert.True(AppHost.WaitPopup(StringResource.DelSucces));
            Assert.True(AppHost.WaitFor(() => root.Files.Count == 1 && Row(root, "keep.txt") != null));
            // On OK the server's box keeps only keep.txt.
            lock (AppHost.Server.Sync) Assert.Equal(new[] { "keep.txt" }, AppHost.Server.UserByAccount(account).Box.Select(e => e.Name));
        }

        [Fact]
        public void DownloadGoesThroughTheQueueAndSavesTheBytes()
        {
            string account = AppHost.NewAccount();
            byte[] bytes = Encoding.UTF8.GetBytes("sync box file body");
            AppHost.Server.SetSyncBoxActivated(account, true);
            AppHost.Server.AddSyncFolder(account, "/", "docs");
            // The name contains a space and '=', so it must reach the download request intact.
            AppHost.Server.AddSyncFile(account, "/docs/", "a b=c.txt", bytes);
            var sync = OpenBox(account, true);
            var root = ApplicationDatas.Current.SyncRoot;
            Assert.True(AppHost.WaitFor(() => root.Files != null && root.Files.Count == 1));
            var docs = Row(root, "docs");
            Run(sync.ItemTap, docs);
            Assert.True(AppHost.WaitFor(() => docs.Files != null && docs.Files.Count == 1));
            var file = Row(docs, "a b=c.txt");

            Run(sync.DownloadFile, file);
            // The download passes through the queue into DownLoadComplete, and then the row is
            // marked as downloaded.
            Assert.True(AppHost.WaitFor(() => ApplicationDatas.Current.DownLoadComplete.Any(d => d.Id == file.Id)));
            Assert.True(AppHost.WaitFor(() => file.IsDownload));
            // The save path uses backslashes, which are turned into forward slashes before the
            // file is opened in the store.
            string path = ApplicationService.GetFileSavePath(file).Replace("\\", "/");
            using (var store = IsolatedStorageFile.GetUserStoreForApplication())
            using (var stream = store.OpenFile(path, FileMode.Open, FileAccess.Read))
            using (var copy = new MemoryStream())
            {
                stream.CopyTo(copy);
                Assert.Equal(bytes, copy.ToArray());
            }
        }

        [Fact]
        public void RestoredTreeKeepsParentsForBackAndDelete()
        {
            string account = AppHost.NewAccount();
            AppHost.Server.SetSyncBoxActivated(account, true);
            AppHost.Server.AddSyncFolder(account, "/", "docs");
            AppHost.Server.AddSyncFile(account, "/docs/", "a.txt", new byte[] { 1 });
            AppHost.Server.AddSyncFile(account, "/docs/", "b.txt", new byte[] { 2 });
            var sync = OpenBox(account, true);
            // The current root, kept so the test can show that restore builds a new tree.
            var old = ApplicationDatas.Current.SyncRoot;
            Assert.True(AppHost.WaitFor(() => old.Files != null && old.Files.Count == 1));
            var oldDocs = Row(old, "docs");
            Run(sync.ItemTap, oldDocs);
            Assert.True(AppHost.WaitFor(() => oldDocs.Files != null && oldDocs.Files.Count == 2));

            // Deactivation, stopped services and a not-preserved Activated together act as a
            // tombstoned process coming back.
            AppHost.UI(() => PhoneApplicationService.Current.RaiseDeactivated());
            AppHost.UI(() => ApplicationService.ApplicationStopService()); // the tombstoned process lost its services
            AppHost.UI(() => PhoneApplicationService.Current.RaiseActivated(false));
            // Restore replaces SyncRoot with a new object whose rows are already filled.
            Assert.True(AppHost.WaitFor(() => ApplicationDatas.Current.SyncRoot != old && ApplicationDatas.Current.SyncRoot.Files != null));
            var root = ApplicationDatas.Current.SyncRoot;
            var docs = Row(root, "docs");
            // The restored docs folder already holds both of its rows.
            Assert.Equal(2, docs.Files.Count);

            Run(sync.ItemTap, docs);
            Assert.Same(docs, sync.SyncData);
            // Back works from the restored docs folder, so the restored rows still link to their
            // parents, and the page stays on the box view.
            Run(sync.Back, null);
            Assert.Same(root, sync.SyncData);
            Assert.Equal(NavigaitonEventKeys.SyncBoxView, AppHost.Page);

            // Deleting inside the restored folder removes the row from that folder's list.
            Run(sync.DeleteFile, Row(docs, "a.txt"));
            Assert.True(AppHost.WaitFor(() => docs.Files.Count == 1 && Row(docs, "b.txt") != null));
        }

        [Fact]
        public void NotActivatedBoxLoadsNothingAndListingShowsNotActivated()
        {
            string account = AppHost.NewAccount();
            // The box is never activated here, even though the server holds a file for it.
            AppHost.Server.AddSyncFile(account, "/", "r.txt", new byte[] { 1 });
            var sync = OpenBox(account, false);
            Assert.False(sync.IsActivate);
            // With the box not activated, no listing is loaded within 1.5 seconds.
            Assert.False(AppHost.WaitFor(() => ApplicationDatas.Current.SyncRoot.Files != null, 1500));

            Run(sync.Refresh, null);
            // Refresh shows the not-activated popup and leaves both the root and the setting
            // unchanged.
            Assert.True(AppHost.WaitPopup(StringResource.SyncBoxNotActivate));
            Assert.Null(ApplicationDatas.Current.SyncRoot.Files);
            Assert.False(ApplicationDatas.Current.Setting.IsActivatedSyncBox);
        }
    }
}
