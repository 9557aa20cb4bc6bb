/*
 * Exercises the app's download and upload queues end to end: each test signs in a fresh account,
 * seeds files on the test server behind AppHost, drives the view models' commands and polls with
 * AppHost.WaitFor until queue state, flags and stored bytes settle. Downloads are traced through
 * two isolated-storage locations keyed by account and file id, a buffer under
 * CoreConfig.DownloadBuffingFolder while running and the final copy under
 * ApplicationConfig.MyDocumentDirectory. The helpers run in a fixed order inside a test:
 * ServerFile seeds and lists a file, Download queues it, Running waits for its first bytes, Pause
 * stops it, and Stored reads back whatever was written.
 */
using System;
using System.IO;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Threading;
using System.Windows.Controls;
using ProjectBase.Event;
using ProjectCore.Config;
using ProjectCore.Event;
using ProjectCore.Model;
using ProjectCore.mvvm;
using SkyDriveCore.AppFarm;
using SkyDriveCore.ViewModel;
using Xunit;

namespace SkyDrive.Tests
{
    /// <summary>Download queue (start, pause, resume, redownload, delete, finish) and upload queue, from the view models' commands.</summary>
    public class TransferTests
    {
        /// <summary>
        /// A seeded Random makes the content repeatable, and each test uses its own seed, so a file
        /// mixed up with another shows as a byte mismatch.
        /// </summary>
        private static byte[] Bytes(int size, int seed)
        {
            var b = new byte[size];
            new Random(seed).NextBytes(b);
            return b;
        }

        /// <summary>Opens the documents area (aid 2) from the root listing as a tap on it does.</summary>
        private static FolderViewModel OpenDocuments()
        {
            var folders = AppHost.Model<FolderViewModel>();
            // First throws if the root listing has no area with TypeId "2", failing the test
            // before any tap.
            var area = folders.Floder.Files.OfType<FloderInfo>().First(f => f.TypeId == "2");
            AppHost.UI(() => folders.ItemTap.Execute(new ExCommandParameter { Sender = new Border { DataContext = area } }));
            // The listing arrives later than the tap, so the wait requires both that the area is
            // now the current folder and that its Files have been filled.
            Assert.True(AppHost.WaitFor(() => folders.Floder == area && area.Files != null));
            return folders;
        }

        /// <summary>Puts a file into the server's documents area, then opens that folder to list it.</summary>
        private static SdFileInfo ServerFile(string account, string name, byte[] bytes)
        {
            // Area 2 and category 0 are the documents area that OpenDocuments opens, so the new
            // file shows up in the listing that follows.
            AppHost.Server.AddFile(AppHost.Server.UserByAccount(account), 2, 0, name, bytes);
            var folders = OpenDocuments();
            // Single fails on zero or several matches, so file names must be unique within an
            // account's documents area.
            return folders.Floder.Files.OfType<SdFileInfo>().Single(f => f.Name == name);
        }

        private static void Download(SdFileInfo file)
        {
            var folders = AppHost.Model<FolderViewModel>();
            // Unlike ItemTap, this command takes the file itself in Parameter rather than through
            // a Sender's DataContext.
            AppHost.UI(() => folders.DownloadFile.Execute(new ExCommandParameter { Parameter = file }));
        }

        /// <summary>
        /// Returns null when the file is absent, so callers can wait on its existence and then
        /// compare the full contents.
        /// </summary>
        private static byte[] Stored(string path)
        {
            using (var store = IsolatedStorageFile.GetUserStoreForApplication())
            {
                if (!store.FileExists(path)) return null;
                using (var s = store.OpenFile(path, FileMode.Open, FileAccess.Read))
                using (var ms = new MemoryStream()) { s.CopyTo(ms); return ms.ToArray(); }
            }
        }

        private static DownLoadItem Running(string id)
        {
            var downloads = AppHost.Model<DownloadViewMode>();
            DownLoadItem item = null;
            // The item is assigned inside the lambda so the last matching poll is returned;
            // ReceivedBytes > 0 means the transfer has really begun, not just been queued.
            Assert.True(AppHost.WaitFor(() => (item = downloads.DownLoadData.FirstOrDefault(x => x.Id == id)) != null && item.ReceivedBytes > 0));
            return item;
        }

        /// <summary>Pauses through the page's status toggle and waits until the worker has let go of the buffer.</summary>
        private static void Pause(DownLoadItem item)
        {
            var downloads = AppHost.Model<DownloadViewMode>();
            AppHost.UI(() => downloads.ChangeStatus.Execute(new ExCommandParameter { Parameter = item }));
            Assert.True(AppHost.WaitFor(() => item.Status == DownLoadStaus.Pause && item.NetWorkSpeed == "0B/s"));
            // A fixed delay on top of the status check, before callers read or overwrite the
            // buffer file.
            Thread.Sleep(300);
        }

        [Fact]
        public void DownloadEndsInCompleteListWithServerBytesInTheSaveFolder()
        {
            string account = AppHost.LoginNew();
            // 300 KiB with seed 1; the download must end with exactly these bytes in the save
            // folder.
            byte[] bytes = Bytes(300 * 1024, 1);
            var file = ServerFile(account, "report.bin", bytes);
            var downloads = AppHost.Model<DownloadViewMode>();
            AppHost.ClearPopups();

            Download(file);

            Assert.True(AppHost.WaitFor(() => downloads.DownLoadComplete.Any(x => x.Id == file.Id)));
            Assert.True(AppHost.WaitFor(() => file.IsDownload));
            string save = account + "/" + ApplicationConfig.MyDocumentDirectory + "/" + file.Id;
            Assert.True(AppHost.WaitFor(() => Stored(save) != null));
            Assert.Equal(bytes, Stored(save));
            // After completion the buffer file for this id must be gone, leaving only the saved
            // copy.
            Assert.Null(Stored(account + "/" + CoreConfig.DownloadBuffingFolder + "/" + file.Id));
            Assert.DoesNotContain(downloads.DownLoadData, x => x.Id == file.Id);
            // The popup text is the DownloadComplete resource followed by the file name.
            Assert.True(AppHost.WaitPopup(StringResource.DownloadComplete + "report.bin"));
        }

        [Fact]
        public void PauseThenResumeContinuesFromTheBufferAndFinishesWithServerBytes()
        {
            string account = AppHost.LoginNew();
            // 8 MiB so the pause lands mid-transfer rather than after the end.
            byte[] bytes = Bytes(8 * 1024 * 1024, 2);
            // Added before ServerFile lists the folder, so small.bin is already in the listing
            // read on the next lines without reopening it.
            AppHost.Server.AddFile(AppHost.Server.UserByAccount(account), 2, 0, "small.bin", Bytes(20 * 1024, 7));
            var file = ServerFile(account, "movie.bin", bytes);
            var small = AppHost.Model<FolderViewModel>().Floder.Files.OfType<SdFileInfo>().Single(f => f.Name == "small.bin");
            var downloads = AppHost.Model<DownloadViewMode>();
            Download(file);
            var item = Running(file.Id);

            // One item downloads at a time: a second one waits until the first is paused.
            Download(small);
            DownLoadItem waiting = null;
            Assert.True(AppHost.WaitFor(() => (waiting = downloads.DownLoadData.FirstOrDefault(x => x.Id == small.Id)) != null));
            Assert.Equal(DownLoadStaus.Stop, waiting.Status);
            Pause(item);
            // Pausing the running item lets the queue move on, and the waiting small file
            // completes.
            Assert.True(AppHost.WaitFor(() => downloads.DownLoadComplete.Any(x => x.Id == small.Id)));
            long paused = item.ReceivedBytes;
            // Between 1 and length-1 proves the pause came mid-file; with 8 MiB, any value from 1
            // to 8388607 passes.
            Assert.InRange(paused, 1, bytes.Length - 1);
            // The buffer holds exactly the received bytes, which is what the resume continues
            // from.
            Assert.Equal(paused, Stored(account + "/" + CoreConfig.DownloadBuffingFolder + "/" + file.Id).Length);

            // The same ChangeStatus command toggles the paused item back to running.
            AppHost.UI(() => downloads.ChangeStatus.Execute(new ExCommandParameter { Parameter = item }));
            Assert.True(AppHost.WaitFor(() => downloads.DownLoadComplete.Contains(item), 30000));
            string save = account + "/" + ApplicationConfig.MyDocumentDirectory + "/" + file.Id;
            Assert.True(AppHost.WaitFor(() => Stored(save) != null));
            Assert.Equal(bytes, Stored(save));
        }

        [Fact]
        public void AResumeAnsweredWithTheWholeFileKeepsOneCopyAndDeleteWorksWithoutABuffer()
        {
            AppHost.Launch(true);
            byte[] bytes = Bytes(100 * 1024, 8);
            string url;
            // A local HTTP listener whose url is used to build the download address below.
            var listener = AppHost.Listen(out url);
            // A server that ignores Range: every answer is 200 with the whole file.
            new Thread(() =>
            {
                try
                {
                    while (true)
                    {
                        // GetContext throws once the listener is stopped in the finally block, and
                        // the empty catch ends the thread quietly.
                        var c = listener.GetContext();
                        c.Response.ContentLength64 = bytes.Length;
                        c.Response.OutputStream.Write(bytes, 0, bytes.Length);
                        c.Response.Close();
                    }
                }
                catch (Exception) { }
            }) { IsBackground = true }.Start();
            try
            {
                // A 30 KiB prefix already on disk gives the item something to resume from.
                using (var store = IsolatedStorageFile.GetUserStoreForApplication())
                using (var s = store.OpenFile("whole.bin", FileMode.Create, FileAccess.Write))
                    s.Write(bytes, 0, 30 * 1024);
                var item = new DownLoadItem("whole", url + "/whole.bin", "whole.bin", "whole.bin");
                AppHost.UI(() => item.Start());
                Assert.True(AppHost.WaitFor(() => item.Status == DownLoadStaus.Finish && item.NetWorkSpeed == "0B/s"));
                // Equality with the 100 KiB source shows the full 200 answer replaced the prefix;
                // appended to it, the file would be 130 KiB.
                Assert.Equal(bytes, Stored("whole.bin"));

                // With no buffer path the saved file is still deleted.
                item.DeleteFile();
                // The saved file is gone after DeleteFile, called here directly rather than
                // through a command.
                Assert.Null(Stored("whole.bin"));
            }
            finally
            {
                listener.Stop();
            }
        }

        [Fact]
        public void ReDownloadStartsAgainFromTheFirstByte()
        {
            string account = AppHost.LoginNew();
            byte[] bytes = Bytes(8 * 1024 * 1024, 3);
            var file = ServerFile(account, "again.bin", bytes);
            var downloads = AppHost.Model<DownloadViewMode>();
            Download(file);
            var item = Running(file.Id);
            Pause(item);
            // Spoil the partial buffer: a resume would keep it, a redownload throws it away.
            string buffer = account + "/" + CoreConfig.DownloadBuffingFolder + "/" + file.Id;
            using (var store = IsolatedStorageFile.GetUserStoreForApplication())
            using (var s = store.OpenFile(buffer, FileMode.Create, FileAccess.Write))
                s.Write(new byte[item.ReceivedBytes], 0, (int)item.ReceivedBytes);

            // Redownload is triggered through the event dispatcher with the item under
            // CoreConfig.DownloadItem, not through a command.
            AppHost.UI(() => EventDispatcher.FireEvent(CoreEventKeys.ReDownload, new CommonEventArgs(CoreConfig.DownloadItem, item)));

            Assert.True(AppHost.WaitFor(() => downloads.DownLoadComplete.Contains(item), 30000));
            string save = account + "/" + ApplicationConfig.MyDocumentDirectory + "/" + file.Id;
            Assert.True(AppHost.WaitFor(() => Stored(save) != null));
            Assert.Equal(bytes, Stored(save));

            // A finished item redownloaded leaves the completed list while it runs and ends there once.
            using (var store = IsolatedStorageFile.GetUserStoreForApplication())
                store.DeleteFile(save);
            AppHost.UI(() => EventDispatcher.FireEvent(CoreEventKeys.ReDownload, new CommonEventArgs(CoreConfig.DownloadItem, item)));
            // Checked straight after the UI call, so the item must leave the completed list during
            // the event itself, not later.
            Assert.DoesNotContain(item, downloads.DownLoadComplete);
            Assert.True(AppHost.WaitFor(() => downloads.DownLoadComplete.Contains(item) && Stored(save) != null, 30000));
            Assert.Equal(bytes, Stored(save));
            // WaitFor returning false over a full second means the count stayed exactly one the
            // whole time, so no duplicate entry was added.
            Assert.False(AppHost.WaitFor(() => downloads.DownLoadComplete.Count(x => x == item) != 1, 1000));
        }

        [Fact]
        public void DeletingAFinishedDownloadRemovesItAndClearsTheDownloadedMark()
        {
            string account = AppHost.LoginNew();
            var file = ServerFile(account, "old.bin", Bytes(50 * 1024, 4));
            var downloads = AppHost.Model<DownloadViewMode>();
            Download(file);
            // Once IsDownload is set the item must already be in the completed list, or First
            // throws.
            Assert.True(AppHost.WaitFor(() => file.IsDownload));
            var item = downloads.DownLoadComplete.First(x => x.Id == file.Id);
            string save = account + "/" + ApplicationConfig.MyDocumentDirectory + "/" + file.Id;
            Assert.True(AppHost.WaitFor(() => Stored(save) != null));

            AppHost.UI(() => downloads.DeleteItem.Execute(new ExCommandParameter { Parameter = item }));

            // Deleting clears the file's downloaded flag, drops the item from both lists and
            // removes the saved copy.
            Assert.True(AppHost.WaitFor(() => !file.IsDownload));
            Assert.DoesNotContain(item, downloads.DownLoadComplete);
            Assert.DoesNotContain(item, downloads.DownLoadData);
            Assert.Null(Stored(save));
        }

        [Fact]
        public void UploadsInARowAllEndAndTheFolderListsTheUploadedFiles()
        {
            string account = AppHost.LoginNew();
            byte[] first = Bytes(40 * 1024, 5), second = Bytes(70 * 1024, 6);
            using (var store = IsolatedStorageFile.GetUserStoreForApplication())
            {
                using (var s = store.OpenFile("first.bin", FileMode.Create, FileAccess.Write)) s.Write(first, 0, first.Length);
                using (var s = store.OpenFile("second.bin", FileMode.Create, FileAccess.Write)) s.Write(second, 0, second.Length);
            }
            var folders = OpenDocuments();
            // Id is the name of the local isolated-storage file to send, and area_id "2" with
            // category_id "0" target the documents folder.
            Func<string, ExCommandParameter> pick = id => new ExCommandParameter { Parameter = new SdFileInfo { Id = id, area_id = "2", category_id = "0" } };

            // The first has no local file and fails; the queue still goes on to the other two.
            AppHost.UI(() =>
            {
                // All three are queued in one UI call, back to back, before any of them can
                // finish.
                folders.UploadFile.Execute(pick("missing.bin"));
                folders.UploadFile.Execute(pick("first.bin"));
                folders.UploadFile.Execute(pick("second.bin"));
            });

            var uploads = ApplicationDatas.Current.UpLoadData;
            // Waits for three entries that have each reached Finish or Failed.
            Assert.True(AppHost.WaitFor(() => uploads.Count == 3 && uploads.All(u => u.Status == UpLoadStaus.Finish || u.Status == UpLoadStaus.Failed)));
            // The statuses are checked in enqueue order, so the failure of the first does not
            // block the later two.
            Assert.Equal(new[] { UpLoadStaus.Failed, UpLoadStaus.Finish, UpLoadStaus.Finish }, uploads.Select(u => u.Status));
            var user = AppHost.Server.UserByAccount(account);
            // The server's file list is read under its Sync lock.
            lock (AppHost.Server.Sync)
            {
                Assert.Equal(first, user.Files.Single(f => f.Name == "first.bin" && f.Aid == 2 && f.Cid == 0).Bytes);
                Assert.Equal(second, user.Files.Single(f => f.Name == "second.bin" && f.Aid == 2 && f.Cid == 0).Bytes);
                Assert.DoesNotContain(user.Files, f => f.Name == "missing.bin");
            }
            // The open folder's listing must show each uploaded file exactly once, so a refresh
            // that adds duplicates fails here.
            Assert.True(AppHost.WaitFor(() => folders.Floder.Files.Count(f => f.Name == "first.bin") == 1 && folders.Floder.Files.Count(f => f.Name == "second.bin") == 1));
        }
    }
}
