/*
 * Runs NoteViewModel end to end against the shared CloudServer. Each test logs a new account in
 * through AppHost, then drives the view model's commands or fires note events on the UI thread. It
 * then polls with WaitFor until the note list, the current note or a popup matches. ServerNids
 * gives the order the client is expected to show, so list checks compare id sequences directly.
 * Server collections are only read under Server.Sync, because request-handling threads touch the
 * same data. The list and search loads are expected to return pages of 20.
 */
using System.Linq;
using System.Windows;
using ProjectBase.Event;
using ProjectCore.Event;
using ProjectCore.Model;
using ProjectCore.mvvm;
using SkyDriveCore.AppFarm;
using SkyDriveCore.Event;
using SkyDriveCore.ViewModel;
using Xunit;

namespace SkyDrive.Tests
{
    /// <summary>Notes (J24): NoteViewModel's commands and its pages' events, through NoteService on note_url, against CloudServer.</summary>
    public class NoteTests
    {
        /// <summary>
        /// Wraps a note the way a tapped list row does: the commands read the note from the
        /// DataContext of the ExCommandParameter's Sender, not from Parameter.
        /// </summary>
        private static ExCommandParameter Item(NoteInfo note)
        {
            return new ExCommandParameter { Sender = new FrameworkElement { DataContext = note } };
        }

        /// <summary>
        /// Returns the account's note ids as strings in the client's list order. With q set, only
        /// notes whose content contains q are returned, which matches what a search should show.
        /// </summary>
        private static string[] ServerNids(string account, string q = null)
        {
            // The server's user and note collections are shared with the threads that serve the
            // app's requests, so the query runs under Sync.
            lock (AppHost.Server.Sync)
            {
                long id = AppHost.Server.UserByAccount(account).Id;
                // Newest UpdateTime comes first, and ties go to the larger Nid. For example, two
                // notes with equal times and Nids 7 and 9 give "9", then "7".
                return AppHost.Server.Notes.Where(n => n.UserId == id && (q == null || n.Content.Contains(q)))
                    .OrderByDescending(n => n.UpdateTime).ThenByDescending(n => n.Nid).Select(n => n.Nid.ToString()).ToArray();
            }
        }

        /// <summary>Logs in a new account with count notes on the server and loads the first page as the list page does.</summary>
        private static string LoginWithNotes(int count, out NoteViewModel vm)
        {
            string account = AppHost.LoginNew();
            // The notes are added before the first load so that the initial page already sees
            // them.
            for (int i = 0; i < count; i++)
                AppHost.Server.AddNote(account, "note " + i);
            // m is a plain local because C# does not allow an out parameter to be captured inside
            // a lambda.
            var m = vm = AppHost.Model<NoteViewModel>();
            AppHost.UI(() => m.GetNoteListCommand.Execute(null));
            // Only one page is shown at first. With 25 notes this waits for 20, and with 3 it
            // waits for all 3.
            Assert.True(AppHost.WaitFor(() => m.NoteList.Count == System.Math.Min(count, 20)));
            return account;
        }

        [Fact]
        public void NewNoteHeadsListAndEditSavesItBlankContentSendsNothing()
        {
            string account = AppHost.LoginNew();
            var vm = AppHost.Model<NoteViewModel>();
            // The title is built from the content with its line break turned into two spaces, as
            // the assertion below checks.
            var first = new NoteInfo { content = "first line\r\nsecond" };
            AppHost.UI(() => EventDispatcher.FireEvent(SkyDriveEvent.NewNote, new CommonEventArgs(BaseEventKeys.Protocol, first)));
            // Waiting for nid as well as the count makes sure the server has accepted the note,
            // not just the local list.
            Assert.True(AppHost.WaitFor(() => vm.NoteList.Count == 1 && !string.IsNullOrEmpty(first.nid)));
            Assert.Equal("first line  second", first.title);
            var second = new NoteInfo { content = "second note" };
            AppHost.UI(() => EventDispatcher.FireEvent(SkyDriveEvent.NewNote, new CommonEventArgs(BaseEventKeys.Protocol, second)));
            // A newly created note is put at the head of the list.
            Assert.True(AppHost.WaitFor(() => vm.NoteList.Count == 2 && vm.NoteList[0] == second));

            // A note with empty content is fired here. The unchanged count of 2 and the two server
            // ids checked below show that nothing was added or sent.
            AppHost.UI(() => EventDispatcher.FireEvent(SkyDriveEvent.NewNote, new CommonEventArgs(BaseEventKeys.Protocol, new NoteInfo { content = "" })));
            first.content = "edited";
            // Firing NewNote again for a note that already has a nid is an edit: it moves to the
            // top, its title follows the new content, and no third note appears.
            AppHost.UI(() => EventDispatcher.FireEvent(SkyDriveEvent.NewNote, new CommonEventArgs(BaseEventKeys.Protocol, first)));
            Assert.True(AppHost.WaitFor(() => vm.NoteList[0] == first && first.title == "edited"));
            Assert.Equal(2, vm.NoteList.Count);
            // Both sides are sorted because only the set of ids is checked here; order was checked
            // on the list above.
            Assert.Equal(new[] { first.nid, second.nid }.OrderBy(n => n), ServerNids(account).OrderBy(n => n));
            lock (AppHost.Server.Sync)
                Assert.Equal("edited", AppHost.Server.Notes.Single(n => n.Nid.ToString() == first.nid).Content);
        }

        [Fact]
        public void GetMoreAppendsNextPageAndRefreshReplacesList()
        {
            NoteViewModel vm;
            // 25 server notes give a first page of 20, so one more page should add the remaining
            // 5.
            string account = LoginWithNotes(25, out vm);
            var m = vm;
            // Fires the list page's load event after the list has loaded, so the GetMore below
            // appends after it.
            AppHost.UI(() => EventDispatcher.FireEvent(SkyDriveEvent.GetNoteList, new CommonEventArgs()));
            AppHost.UI(() => m.GetMoreNoteListCommand.Execute(null));
            Assert.True(AppHost.WaitFor(() => m.NoteList.Count == 25));
            Assert.Equal(ServerNids(account), m.NoteList.Select(n => n.nid).ToArray());

            // Added straight on the server, so the client only learns of it through the refresh.
            var added = AppHost.Server.AddNote(account, "newest");
            // Clearing first means the RefreshOk popup awaited below comes from this refresh.
            AppHost.ClearPopups();
            AppHost.UI(() => EventDispatcher.FireEvent(SkyDriveEvent.RefreshNoteList, new CommonEventArgs()));
            Assert.True(AppHost.WaitPopup(StringResource.RefreshOk));
            // Refresh replaces the list with the first 20 of the 26 server notes, and the new note
            // heads it.
            Assert.Equal(ServerNids(account).Take(20), m.NoteList.Select(n => n.nid).ToArray());
            Assert.Equal(added.Nid.ToString(), m.NoteList[0].nid);

            // Paging restarts from the refreshed first page, so one GetMore appends the remaining
            // 6 to give all 26 in server order.
            AppHost.UI(() => m.GetMoreNoteListCommand.Execute(null));
            Assert.True(AppHost.WaitFor(() => m.NoteList.Count == 26));
            Assert.Equal(ServerNids(account), m.NoteList.Select(n => n.nid).ToArray());
        }

        [Fact]
        public void DetailShowsServerContentAndNextStepsThroughList()
        {
            NoteViewModel vm;
            string account = LoginWithNotes(3, out vm);
            var m = vm;
            // References to the three loaded entries in list order, newest first. Detail loading
            // fills these same objects.
            NoteInfo top = m.NoteList[0], middle = m.NoteList[1], last = m.NoteList[2];
            // Changing every note's content on the server after the list loaded shows that opening
            // a note fetches its content from the server.
            lock (AppHost.Server.Sync)
                foreach (var n in AppHost.Server.Notes.Where(n => n.Content.StartsWith("note ")))
                    n.Content = "changed " + n.Nid;

            // A tap fetches the detail into the tapped NoteInfo and navigates to the write-note
            // view.
            AppHost.UI(() => m.ItemTapCommand.Execute(Item(top)));
            Assert.True(AppHost.WaitFor(() => top.content == "changed " + top.nid));
            Assert.Equal(NavigaitonEventKeys.WriteNoteView, AppHost.Page);
            // Parameter "1" steps to the next entry down the list. Below, NextNoteCommand with "2"
            // steps back up toward the head.
            AppHost.UI(() => EventDispatcher.FireEvent("1", CoreEventKeys.NextNote));
            Assert.True(AppHost.WaitFor(() => m.CurrnetNote == middle && middle.content == "changed " + middle.nid));
            AppHost.UI(() => m.NextNoteCommand.Execute("2"));
            Assert.True(AppHost.WaitFor(() => m.CurrnetNote == top));
            // Stepping up again from the head shows a popup and leaves CurrnetNote unchanged.
            AppHost.UI(() => m.NextNoteCommand.Execute("2"));
            Assert.True(AppHost.WaitPopup("当前为第一条"));

            // GetNoteDetailCommand opens a note directly, here the last entry, and loads its
            // server content the same way.
            AppHost.UI(() => m.GetNoteDetailCommand.Execute(Item(last)));
            Assert.True(AppHost.WaitFor(() => m.CurrnetNote == last && last.content == "changed " + last.nid));
            // Stepping down from the last entry shows the other popup and keeps the last note
            // current.
            AppHost.UI(() => m.NextNoteCommand.Execute("1"));
            Assert.True(AppHost.WaitPopup("当前为最后一条"));
            Assert.Same(last, m.CurrnetNote);
        }

        [Fact]
        public void SearchShowsFirstPageMoreAppendsNewSearchReplaces()
        {
            // 22 notes match "apple" and one does not. This tests a first page of 20, then 2 more,
            // then a new search for "pear".
            string account = AppHost.LoginNew();
            for (int i = 0; i < 22; i++)
                AppHost.Server.AddNote(account, "apple " + i);
            AppHost.Server.AddNote(account, "pear");
            var vm = AppHost.Model<NoteViewModel>();

            // The search page's event carries the query under the "info" key and fills
            // SearchNoteList with the first page.
            AppHost.UI(() => EventDispatcher.FireEvent(SkyDriveEvent.NoteSearchInfo, new CommonEventArgs("info", "apple")));
            Assert.True(AppHost.WaitFor(() => vm.SearchNoteList != null && vm.SearchNoteList.Count == 20));
            AppHost.UI(() => vm.MoreSearchNoteCommand.Execute(new ExCommandParameter { Parameter = "apple" }));
            Assert.True(AppHost.WaitFor(() => vm.SearchNoteList.Count == 22));
            // After paging, the search list holds every apple note in the server's order.
            Assert.Equal(ServerNids(account, "apple"), vm.SearchNoteList.Select(n => n.nid).ToArray());

            // A new search replaces SearchNoteList instead of appending to the apple results.
            AppHost.UI(() => vm.SearchNoteCommand.Execute(new ExCommandParameter { Parameter = "pear" }));
            Assert.True(AppHost.WaitFor(() => vm.SearchNoteList.Count == 1));
            Assert.Equal("pear", vm.SearchNoteList[0].content);
        }

        [Fact]
        public void DeleteAsksFirstCancelKeepsNoteOkRemovesItFromListAndServer()
        {
            NoteViewModel vm;
            string account = LoginWithNotes(2, out vm);
            var m = vm;
            var gone = m.NoteList[0];
            // NextResult sets the answer the next confirmation box returns. ShowCount is read
            // first so the box shown by this delete can be counted.
            MessageBox.NextResult = MessageBoxResult.Cancel;
            int shown = MessageBox.ShowCount;
            AppHost.UI(() => m.DeleteNoteCommand.Execute(Item(gone)));
            // The confirmation is shown during Execute itself, so the count is checked right away.
            // On Cancel nothing is removed.
            Assert.Equal(shown + 1, MessageBox.ShowCount);
            Assert.Equal(2, m.NoteList.Count);

            MessageBox.NextResult = MessageBoxResult.OK;
            AppHost.UI(() => m.DeleteNoteCommand.Execute(Item(gone)));
            // On OK the note leaves the list and, as checked next, the server, which keeps only
            // the other note.
            Assert.True(AppHost.WaitFor(() => m.NoteList.Count == 1));
            Assert.DoesNotContain(gone, m.NoteList);
            Assert.Equal(new[] { m.NoteList[0].nid }, ServerNids(account));
        }
    }
}
