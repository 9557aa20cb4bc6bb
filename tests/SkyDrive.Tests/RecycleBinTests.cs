/*
 * Exercises FolderViewModel's delete, recycle-bin, revert, purge and union-delete commands against
 * CloudServer. Each test checks the view model's lists, the popups, and the server's SdFile
 * records and their Deleted flag. LoginWithFiles seeds and logs in a new account, and Shown finds
 * a file row in the current folder. Delete moves a file into the bin, ListBin loads the bin and
 * returns the entry for one id, and OnServer polls server state under Server.Sync. Client ids are
 * strings and server ids are compared through ToString.
 */
using System;
using System.Linq;
using CloudServer;
using ProjectCore.Model;
using ProjectCore.mvvm;
using SkyDriveCore.AppFarm;
using SkyDriveCore.Event;
using SkyDriveCore.ViewModel;
using Xunit;

namespace SkyDrive.Tests
{
    /// <summary>Recycle bin (list, revert, purge) and union delete, run from FolderViewModel's commands against CloudServer.</summary>
    public class RecycleBinTests
    {
        [Fact]
        public void DeletedFileIsListedInRecycleBinAndRevertBringsItBack()
        {
            // Returns the server User so that tests can read and change its Files directly.
            var user = LoginWithFiles("a.txt", "b.txt");
            var vm = AppHost.Model<FolderViewModel>();
            var file = Shown(vm, "a.txt");
            Delete(vm, user, file);

            // The bin entry is a separate SdFileInfo from the folder row and is matched by Id.
            var item = ListBin(vm, file.Id);
            AppHost.UI(() => vm.Revert.Execute(new ExCommandParameter { Parameter = item }));
            // Reverting removes the entry from the bin list, and the server then clears Deleted on
            // that file.
            Assert.True(AppHost.WaitFor(() => !vm.RecycleBinList.Contains(item)));
            Assert.True(AppHost.WaitPopup(StringResource.RevertSucces));
            Assert.True(OnServer(user, file.Id, f => !f.Deleted));

            // A refresh of the folder lists the reverted file again.
            AppHost.UI(() => vm.RefreshListData.Execute(null));
            Assert.True(AppHost.WaitFor(() => Shown(vm, "a.txt") != null));
        }

        [Fact]
        public void PurgeRemovesOnlyThatItemForGood()
        {
            var user = LoginWithFiles("c.txt", "keep.txt");
            var vm = AppHost.Model<FolderViewModel>();
            var file = Shown(vm, "c.txt");
            var keep = Shown(vm, "keep.txt");
            // Two files go into the bin so the test can show that purge touches only the chosen
            // one.
            Delete(vm, user, file);
            Delete(vm, user, keep);

            var item = ListBin(vm, file.Id);
            Assert.True(AppHost.WaitFor(() => vm.RecycleBinList.Any(x => x.Id == keep.Id)));
            AppHost.UI(() => vm.PurgeRecycleBin.Execute(new ExCommandParameter { Parameter = item }));
            Assert.True(AppHost.WaitFor(() => !vm.RecycleBinList.Contains(item)));
            Assert.True(AppHost.WaitPopup(StringResource.DelSucces));
            // Purge removes the server's SdFile record entirely instead of just keeping it flagged
            // as deleted.
            Assert.True(AppHost.WaitFor(() => { lock (AppHost.Server.Sync) return !user.Files.Any(f => f.Id.ToString() == file.Id); }));
            // The other binned file is still on the server, still flagged, and still listed in the
            // bin.
            Assert.True(OnServer(user, keep.Id, f => f.Deleted));
            Assert.True(AppHost.WaitFor(() => vm.RecycleBinList.Any(x => x.Id == keep.Id)));
        }

        [Fact]
        public void UnionDeleteTakesFileOutOfItsFolderIntoTheBin()
        {
            var user = LoginWithFiles("d.txt");
            var vm = AppHost.Model<FolderViewModel>();
            var file = Shown(vm, "d.txt");
            // Union delete takes the file row as its parameter. The row leaves the folder list and
            // the server flags the file as deleted.
            AppHost.UI(() => vm.DeleteUnion.Execute(new ExCommandParameter { Parameter = file }));
            Assert.True(AppHost.WaitFor(() => Shown(vm, "d.txt") == null));
            Assert.True(AppHost.WaitPopup(StringResource.DelSucces));
            Assert.True(OnServer(user, file.Id, f => f.Deleted));
        }

        [Fact]
        public void ServerErrorsShowTheirTextAndKeepTheItem()
        {
            var user = LoginWithFiles("e.txt");
            var vm = AppHost.Model<FolderViewModel>();
            var file = Shown(vm, "e.txt");
            // The server record for the shown file, changed directly below to make the server
            // refuse the requests.
            var server = user.Files.Single(f => f.Id.ToString() == file.Id);

            // Already in the bin on the server: union delete is refused and the file stays shown.
            lock (AppHost.Server.Sync) server.Deleted = true;
            AppHost.UI(() => vm.DeleteUnion.Execute(new ExCommandParameter { Parameter = file }));
            // The server's error text is shown as a popup.
            Assert.True(AppHost.WaitPopup("文件不存在"));
            Assert.NotNull(Shown(vm, "e.txt"));

            // Restored elsewhere after the bin was listed: revert is refused and the item stays listed.
            var item = ListBin(vm, file.Id);
            // Cleared after the bin was listed, so the client still shows an entry that the server
            // no longer has in its bin.
            lock (AppHost.Server.Sync) server.Deleted = false;
            AppHost.UI(() => vm.Revert.Execute(new ExCommandParameter { Parameter = item }));
            Assert.True(AppHost.WaitPopup("回收站中没有该文件"));
            Assert.True(AppHost.WaitFor(() => vm.RecycleBinList.Contains(item)));
            // A refused revert must not also show the success popup.
            Assert.DoesNotContain(AppHost.Popups, p => p.Contains(StringResource.RevertSucces));
        }

        private static User LoginWithFiles(params string[] names)
        {
            // Files are added on the server before launch so that the first root listing includes
            // them.
            string account = AppHost.NewAccount();
            var user = AppHost.Server.UserByAccount(account);
            foreach (var name in names)
                AppHost.Server.AddFile(user, 1, 0, name, new byte[] { 1, 2, 3 });
            // The launch clears isolated storage, so nothing cached from an earlier test is shown.
            AppHost.Launch(true);
            Assert.True(AppHost.WaitFor(() => AppHost.Page == NavigaitonEventKeys.Login));
            AppHost.TypeLogin(account, "secret1");
            var vm = AppHost.Model<FolderViewModel>();
            // Login has finished once every seeded name is shown in the current folder.
            Assert.True(AppHost.WaitFor(() => names.All(n => Shown(vm, n) != null)));
            return user;
        }

        private static SdFileInfo Shown(FolderViewModel vm, string name)
        {
            SdFileInfo file = null;
            // Read on the UI thread, where the view model's collections are updated. The result is
            // null while no folder or file list has loaded yet.
            AppHost.UI(() => file = vm.Floder == null || vm.Floder.Files == null ? null : vm.Floder.Files.OfType<SdFileInfo>().FirstOrDefault(f => f.Name == name));
            return file;
        }

        /// <summary>Deletes through the page's delete command and waits until the server has it in the bin.</summary>
        private static void Delete(FolderViewModel vm, User user, SdFileInfo file)
        {
            AppHost.UI(() => vm.DeleteFile.Execute(new ExCommandParameter { Parameter = file }));
            // The server is checked first and the popup second. Clearing popups afterwards keeps a
            // later DelSucces wait from matching this delete's popup.
            Assert.True(OnServer(user, file.Id, f => f.Deleted));
            Assert.True(AppHost.WaitPopup(StringResource.DelSucces));
            AppHost.ClearPopups();
        }

        private static SdFileInfo ListBin(FolderViewModel vm, string id)
        {
            AppHost.UI(() => vm.GetRecycleBin.Execute(null));
            SdFileInfo item = null;
            // The assignment inside the condition keeps the entry found on the poll that succeeds.
            Assert.True(AppHost.WaitFor(() => (item = vm.RecycleBinList.FirstOrDefault(x => x.Id == id)) != null));
            return item;
        }

        private static bool OnServer(User user, string id, Func<SdFile, bool> condition)
        {
            // Returns false if the condition does not hold within WaitFor's default 10 seconds.
            return AppHost.WaitFor(() => { lock (AppHost.Server.Sync) return user.Files.Any(f => f.Id.ToString() == id && condition(f)); });
        }
    }
}
