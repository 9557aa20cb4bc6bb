/*
 * Runs the folder view model's commands end to end against an in-process CloudServer and checks
 * both the client folder tree and the server's own records. Each test logs in a fresh account with
 * Login, seeds server folders and files through S, then drives commands the way a page does. Run
 * passes the item as the command parameter, while Tap passes it as the DataContext of a tapped
 * row. Replies arrive asynchronously, so results are polled through W, Find and Tip instead of
 * being read right after a command. Vm, Root and S are expression-bodied, so every access re-reads
 * AppHost and picks up whatever the current launch and login have set.
 */
using System.Linq;
using System.Windows.Controls;
using Microsoft.Phone.Tasks;
using ProjectBase.Event;
using ProjectCore.Event;
using ProjectCore.Model;
using ProjectCore.mvvm;
using ProjectCore.Protocol.SkyDriveProtocol.Folder;
using ProjectCore.Protocol.SkyDriveProtocol.Plugin;
using SkyDriveCore.AppFarm;
using SkyDriveCore.Event;
using SkyDriveCore.ViewModel;
using Xunit;

namespace SkyDrive.Tests
{
    /// <summary>Folders and files, run from FolderViewModel's commands as a page runs them, against CloudServer.</summary>
    public class FolderTests
    {
        static FolderViewModel Vm => AppHost.Model<FolderViewModel>();
        static FloderInfo Root => ApplicationDatas.Current.RootFloder;
        static CloudServer.CloudServer S => AppHost.Server;
        /// <summary>
        /// Content of every seeded file; the image test downloads a file back and compares against
        /// these three bytes.
        /// </summary>
        static readonly byte[] Bytes = { 1, 2, 3 };

        /// <summary>
        /// Creates and logs in a new account, then returns that account's server-side user so the
        /// test can seed it and inspect its records.
        /// </summary>
        static CloudServer.User Login() { return S.UserByAccount(AppHost.LoginNew()); }

        /// <summary>
        /// Popups are cleared first, so a later Tip or Popups check only sees messages raised by
        /// this command. Execution goes through AppHost.UI because the command updates bound
        /// objects.
        /// </summary>
        static void Run(ActionCommand<object> cmd, object item)
        {
            AppHost.ClearPopups();
            AppHost.UI(() => cmd.Execute(new ExCommandParameter { Parameter = item }));
        }

        /// <summary>
        /// Gives the item the shape a tapped list row gives it: the DataContext of the sender, not
        /// the Parameter. Popups are not cleared here.
        /// </summary>
        static void Tap(ActionCommand<object> cmd, object item)
        {
            AppHost.UI(() => cmd.Execute(new ExCommandParameter { Sender = new Border { DataContext = item } }));
        }

        /// <summary>
        /// Returns false, without throwing, for a folder whose Files is still null because it has
        /// never been listed.
        /// </summary>
        static bool Has(FloderInfo f, string name) { return f.Files != null && f.Files.Any(x => x.Name == name); }

        /// <summary>
        /// Fails the test if the condition does not hold within AppHost.WaitFor's limit.
        /// </summary>
        static void W(System.Func<bool> c) { Assert.True(AppHost.WaitFor(c)); }

        static void Tip(string text) { Assert.True(AppHost.WaitPopup(text)); }

        /// <summary>
        /// Polls until an entry with this name and type appears, and returns null if the wait runs
        /// out. Callers that need the entry assert on it or use it directly.
        /// </summary>
        static T Find<T>(FloderInfo f, string name) where T : class
        {
            T r = null;
            // The assignment inside the lambda keeps the match. The as cast makes an entry of the
            // other kind count as absent, so looking for a folder named like an existing file
            // keeps waiting.
            AppHost.WaitFor(() => (r = f.Files == null ? null : f.Files.FirstOrDefault(x => x.Name == name) as T) != null);
            return r;
        }

        /// <summary>The root's first page again (RequestFileListData, as a page fires it).</summary>
        static void Reload() { AppHost.UI(() => EventDispatcher.FireEvent(Root, CoreEventKeys.RequestFileListData, null)); }

        [Fact]
        public void OpenPageThroughFullPagesStopAtShortPageRefreshAndBack()
        {
            var u = Login();
            // 25 files in area 2 give one full page of 20 and a short page of 5; the short page is
            // what ends paging.
            for (int i = 0; i < 25; i++) S.AddFile(u, 2, 0, "doc" + i + ".txt", Bytes);
            // The files seeded in area 2 show up inside the root's 我的文档 entry.
            var docs = Find<FloderInfo>(Root, "我的文档");
            Tap(Vm.ItemTap, docs);
            W(() => Vm.Floder == docs && docs.Files != null && docs.Files.Count == 20);
            Run(Vm.MoreData, null);
            W(() => docs.Files.Count == 25);
            Run(Vm.MoreData, null);
            // After the short page, a further MoreData must not start a load, so no loading popup
            // may appear. Run cleared the earlier popups, so only this call counts.
            Assert.DoesNotContain(AppHost.Popups, p => p.Contains(StringResource.GetMoreDataing));
            // u.Files[0] is doc0.txt, the first file seeded. The refresh must replace the list
            // rather than append to it, so the count stays 25 while the old name disappears.
            u.Files[0].Name = "renamed.txt";
            Run(Vm.RefreshListData, null);
            W(() => docs.Files.Count == 25 && Has(docs, "renamed.txt") && !Has(docs, "doc0.txt"));
            Run(Vm.Back, null);
            W(() => Vm.Floder == Root);
        }

        [Fact]
        public void FolderTreeLinksByParentAndGetFileListListsThatFolder()
        {
            var u = Login();
            var top = S.AddFolder(u, 1, 0, "top");
            // Builds a chain in area 1: top under the root, inner under top, and in.txt inside
            // inner.
            S.AddFile(u, 1, S.AddFolder(u, 1, top.Id, "inner").Id, "in.txt", Bytes);
            Tap(Vm.ItemTap, Find<FloderInfo>(Root, "我的文档"));
            // Run from inside 我的文档, yet the wait below expects the view back on Root with the root
            // listing filled.
            Run(Vm.GetFolderList, null);
            var inner = Find<FloderInfo>(Find<FloderInfo>(Root, "top"), "inner");
            // The parent link is set from the server's parent id, not from the order in which
            // folders arrive.
            Assert.Equal("top", inner.ParentFloder.Name);
            W(() => Vm.Floder == Root && Has(Root, "我的视频"));
            // Lists inner's own contents, which holds only in.txt.
            Tap(Vm.GetFileList, inner);
            Assert.NotNull(Find<SdFileInfo>(inner, "in.txt"));
        }

        [Fact]
        public void GetFileListTwiceLeavesEachFileOnce()
        {
            var u = Login();
            var f = S.AddFolder(u, 1, 0, "twice");
            S.AddFile(u, 1, f.Id, "a.txt", Bytes);
            S.AddFile(u, 1, f.Id, "b.txt", Bytes);
            Reload();
            var folder = Find<FloderInfo>(Root, "twice");
            Tap(Vm.GetFileList, folder);
            W(() => Has(folder, "a.txt") && Has(folder, "b.txt"));
            var first = folder.Files;
            Tap(Vm.GetFileList, folder);
            // Waits for the second reply to land, seen either as a new collection or as extra
            // entries in the old one. The count of 2 then rules out appended duplicates.
            W(() => folder.Files != first || folder.Files.Count > 2);
            Assert.Equal(2, folder.Files.Count);
        }

        [Fact]
        public void AreaTapsOpenTheirTopFoldersAndSyncBoxTapOpensTheSyncBox()
        {
            var u = Login();
            S.AddFile(u, 3, 0, "a.jpg", Bytes);
            Run(Vm.MyAlbumTap, null);
            // The album tap opens the area 3 top folder, whose Id is "0", and lists its contents.
            W(() => Vm.Floder.TypeId == "3" && Vm.Floder.Id == "0" && Has(Vm.Floder, "a.jpg"));
            Run(Vm.Back, null);
            W(() => Vm.Floder == Root);
            // Pairs each area tap with the TypeId its folder must carry. C# gives the foreach
            // variable a fresh copy per iteration, so each W lambda sees its own pair.
            foreach (var c in new[] { (Vm.MyDoumentTap, "2"), (Vm.MyMusicTap, "4"), (Vm.MyVideoTap, "9") })
            {
                Run(c.Item1, null);
                W(() => Vm.Floder.TypeId == c.Item2 && Vm.Floder.ParentFloder == Root);
            }
            // MyFilesTap returns to the root itself rather than to an area folder.
            Run(Vm.MyFilesTap, null);
            W(() => Vm.Floder == Root);
            Run(Vm.SyncBoxTap, null);
            W(() => AppHost.Page == NavigaitonEventKeys.SyncBoxView);
        }

        [Fact]
        public void CreateFolderAddsTheCreatedFolderToItsParent()
        {
            var u = Login();
            // The parameter is a client-side folder with no Id; the Id has to come back from the
            // server's reply.
            Run(Vm.CreateFolder, new FloderInfo { Name = "新目录", TypeId = "1", ParentId = "0", ParentFloder = Root });
            var f = Find<FloderInfo>(Root, "新目录");
            var s = u.Folders.Single(x => x.Name == "新目录");
            // The client entry carries the server's new numeric id as a string, and the server
            // record sits at the top level (Pid 0).
            Assert.Equal(s.Id.ToString(), f.Id);
            Assert.Equal(0, s.Pid);
        }

        [Fact]
        public void RenameFolderAndEditFileSendTheEditedName()
        {
            var u = Login();
            var sf = S.AddFolder(u, 1, 0, "old");
            var sfile = S.AddFile(u, 1, 0, "old.txt", Bytes);
            Reload();
            var f = Find<FloderInfo>(Root, "old");
            var file = Find<SdFileInfo>(Root, "old.txt");
            // The edits are made on the UI thread, as a bound edit box would make them; the
            // commands then send these edited values.
            AppHost.UI(() => { f.Name = "new"; file.Name = "new.txt"; file.file_description = "desc"; });
            Run(Vm.RenameFolder, f);
            Run(Vm.UpdataFile, file);
            W(() => sf.Name == "new" && sfile.Name == "new.txt" && sfile.Description == "desc");
            // The client keeps the new name after the reply instead of reverting it.
            Assert.Equal("new", f.Name);
        }

        [Fact]
        public void DeleteFolderRemovesItAndTips()
        {
            var u = Login();
            var sf = S.AddFolder(u, 1, 0, "gone");
            Reload();
            Run(Vm.DeleteFolder, Find<FloderInfo>(Root, "gone"));
            W(() => !Has(Root, "gone"));
            Tip(StringResource.DelSucces);
            Assert.True(sf.Deleted);
        }

        [Fact]
        public void MoveFolderGoesToMyDocuments()
        {
            var u = Login();
            var sf = S.AddFolder(u, 1, 0, "mv");
            Reload();
            Run(Vm.MoveFolder, Find<FloderInfo>(Root, "mv"));
            Tip(StringResource.MoveSucces);
            W(() => !Has(Root, "mv"));
            // The server record now sits in area 2, which is why it shows up under 我的文档 below.
            Assert.Equal(2, sf.Aid);
            Tap(Vm.ItemTap, Find<FloderInfo>(Root, "我的文档"));
            W(() => Has(Vm.Floder, "mv"));
        }

        [Fact]
        public void ShareFolderOpensShareLinkShareFileAndEmailShare()
        {
            var u = Login();
            var sf = S.AddFolder(u, 1, 0, "pub");
            var sfile = S.AddFile(u, 1, 0, "pub.txt", Bytes);
            Reload();
            var f = Find<FloderInfo>(Root, "pub");
            var file = Find<SdFileInfo>(Root, "pub.txt");
            Run(Vm.ShareFolder, f);
            // Sharing a folder marks it shared on both sides and navigates to the share page,
            // passing a ShareDataInfo as the navigation parameter.
            W(() => AppHost.Page == NavigaitonEventKeys.ShareFile && f.FloderShare && sf.Shared);
            // The share link is built from the server's pick code for the folder.
            Assert.Equal("http://netdisk.example/" + sf.PickCode, ((ShareDataInfo)EventDispatcher.NavigationParameters[NavigaitonEventKeys.ShareFile]).ShareUrl);
            Run(Vm.ShareFile, file);
            W(() => file.FileShare && sfile.Shared);
            // Reset first, so the wait below only succeeds on an email composed by this event.
            EmailComposeTask.LastShown = null;
            AppHost.UI(() => EventDispatcher.FireEvent(file, CoreEventKeys.SendEmailClick, null));
            W(() => EmailComposeTask.LastShown != null);
            // The email body carries a file link made of the file's pick code followed by # and
            // the file name.
            Assert.Contains("http://netdisk.example/file/" + sfile.PickCode + "#pub.txt", EmailComposeTask.LastShown.Body);
        }

        [Fact]
        public void MovedFileLeavesTheListCopiedFileStays()
        {
            var u = Login();
            var a = S.AddFile(u, 1, 0, "move.txt", Bytes);
            S.AddFile(u, 1, 0, "copy.txt", Bytes);
            Reload();
            var copy = Find<SdFileInfo>(Root, "copy.txt");
            Run(Vm.MoveFile, Find<SdFileInfo>(Root, "move.txt"));
            Tip(StringResource.MoveSucces);
            W(() => !Has(Root, "move.txt"));
            // A move changes the server record's area to 2. A copy, by contrast, leaves the
            // original in area 1 and adds a second record in area 2.
            Assert.Equal(2, a.Aid);
            Run(Vm.CopyFile, copy);
            Tip(StringResource.CopySucces);
            Assert.True(Has(Root, "copy.txt"));
            Assert.Equal(new[] { 1, 2 }, u.Files.Where(x => x.Name == "copy.txt").Select(x => x.Aid).OrderBy(x => x));
        }

        [Fact]
        public void RenewTipsAndReloadsTheFolder()
        {
            var u = Login();
            S.AddFile(u, 1, 0, "renew.txt", Bytes);
            Reload();
            Run(Vm.RenewFile, Find<SdFileInfo>(Root, "renew.txt"));
            Tip(StringResource.CopySucces);
            // RenewFile reuses the copy tip, and the reloaded root lists the file twice, matching
            // the two server records.
            W(() => Root.Files.Count(x => x.Name == "renew.txt") == 2);
            Assert.Equal(2, u.Files.Count(x => x.Name == "renew.txt"));
        }

        [Fact]
        public void DeleteFileRemovesItTipsAndDropsItsDownload()
        {
            var u = Login();
            var s = S.AddFile(u, 1, 0, "del.txt", Bytes);
            Reload();
            var f = Find<SdFileInfo>(Root, "del.txt");
            // A finished download entry for the same file Id, which deleting the file is expected
            // to drop from DownLoadComplete.
            var done = new DownLoadItem(f.Id, S.DownloadUrl(s), "x", f.Name);
            AppHost.UI(() => ApplicationDatas.Current.DownLoadComplete.Add(done));
            Run(Vm.DeleteFile, f);
            W(() => !Has(Root, "del.txt"));
            Tip(StringResource.DelSucces);
            W(() => !ApplicationDatas.Current.DownLoadComplete.Contains(done));
            Assert.True(s.Deleted);

            // A delete that gets no reply still ends in FileDestroySuccessful, carrying NetErr.
            string saved = ProjectCore.Config.CoreConfig.CommonUrl;
            CommonEventArgs result = null;
            // Registered before the command runs so that a fast completion is not missed, and
            // unregistered in finally.
            Handler got = (o, e) => result = e;
            try
            {
                ProjectCore.Config.CoreConfig.CommonUrl = S.BaseUrl + "/nowhere";
                EventDispatcher.RegisterHandler(CoreEventKeys.FileDestroySuccessful, got);
                // A stand-alone file object built by hand; the list needs no entry for it because
                // only the completion event is checked.
                Run(Vm.DeleteFile, new SdFileInfo { Id = "1", Name = "gone.txt", area_id = "1", category_id = "0" });
                W(() => result != null);
                // The completion arguments carry a string under the NetErr key, and that string
                // marks the failure.
                Assert.NotNull(result.Get<string>(ProjectCore.Config.CoreConfig.NetErr));
            }
            finally
            {
                EventDispatcher.UnRegisterHandler(CoreEventKeys.FileDestroySuccessful, got);
                ProjectCore.Config.CoreConfig.CommonUrl = saved;
            }
        }

        [Fact]
        public void SearchShowsTheResultsAsAFolderAndBackReturns()
        {
            var u = Login();
            S.AddFile(u, 2, 0, "report-2013.doc", Bytes);
            S.AddFile(u, 1, 0, "notes.txt", Bytes);
            Run(Vm.SearchFile, new SdFileInfo { Name = "report" });
            // Search results appear as a folder named after the query. Only the one matching file
            // counts, even though the two seeded files lie in different areas.
            W(() => Vm.Floder.Name == "report" && Vm.Floder.Files.Count == 1 && Has(Vm.Floder, "report-2013.doc"));
            Run(Vm.Back, null);
            W(() => Vm.Floder == Root);
        }

        [Fact]
        public void ReceiveSharedFolderListsItsFirstPage()
        {
            var u = Login();
            var other = S.UserByAccount(AppHost.NewAccount());
            var sf = S.AddFolder(other, 1, 0, "their");
            // The folder is shared by the other account, and the request below reaches it by its
            // pick code.
            sf.Shared = true;
            S.AddFile(other, 1, sf.Id, "theirs.txt", Bytes);
            var target = new FloderInfo { Name = "their" };
            var info = ApplicationDatas.Current.UserInfo;
            // source and user_id come from the logged-in UserInfo, the fields a page fills before
            // firing.
            var req = new FolderSearchRequest { source = info.resource, user_id = info.user_id, aid = "1", cid = "0", cname = sf.PickCode };
            AppHost.UI(() => EventDispatcher.FireEvent(target, CoreEventKeys.FolderSearch, new CommonEventArgs(BaseEventKeys.Protocol, req)));
            Assert.NotNull(Find<SdFileInfo>(target, "theirs.txt"));
            // Receiving the shared folder also adds a folder of that name to the logged-in user's
            // server-side folders.
            Assert.Contains(u.Folders, x => x.Name == "their");
        }

        [Fact]
        public void ViewImageEndsInNotifyImageWithTheImageUrl()
        {
            var u = Login();
            var s = S.AddFile(u, 1, 0, "pic.jpg", Bytes);
            Reload();
            var f = Find<SdFileInfo>(Root, "pic.jpg");
            string url = null;
            // NotifyImage delivers the image URL as the event sender.
            Handler h = (sender, e) => url = sender as string;
            EventDispatcher.RegisterHandler(CoreEventKeys.NotifyImage, h);
            try
            {
                Run(Vm.ViewImage, f);
                W(() => url != null && AppHost.Page == NavigaitonEventKeys.ViewImage);
                Assert.Equal(f.Url, url);
                // Fetching that URL from the server returns the seeded bytes, so the URL points at
                // the real file content.
                Assert.Equal(Bytes, new System.Net.WebClient().DownloadData(url));
            }
            finally { EventDispatcher.UnRegisterHandler(CoreEventKeys.NotifyImage, h); }
        }

        [Fact]
        public void FailedRepliesShowTheServerErrorAndLeaveTheTree()
        {
            var u = Login();
            var sf = S.AddFolder(u, 1, 0, "stay");
            Reload();
            var f = Find<FloderInfo>(Root, "stay");
            // Marked deleted on the server only, so the client still lists the folder and the
            // move's reply is an error.
            sf.Deleted = true;
            Run(Vm.MoveFolder, f);
            Tip("目录不存在");
            var files = Root.Files;
            // Revoking the token makes the next listing fail authentication.
            u.Token = "revoked";
            Run(Vm.GetFolderList, null);
            Tip("Authentication failed");
            // A failed reply leaves the existing collection and its entries in place instead of
            // clearing or replacing them.
            Assert.Same(files, Root.Files);
            Assert.True(Has(Root, "stay"));
        }
    }
}
