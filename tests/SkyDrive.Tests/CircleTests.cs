/*
 * Tests circle (forum) features through CircleViewModel commands and dispatcher events against the
 * in-process CloudServer. OpenCircle sets the static fields me, poster and circle that each test
 * reads afterwards, so every test calls it first. It makes two accounts, logs one in, creates a
 * circle with both as members, adds subjects, loads the circle list and taps the single circle.
 * The tests then tap subjects, page subjects or replies, post, reply and resave attachments. They
 * check view model collections, popups and the server's records.
 */
using System.Linq;
using System.Windows;
using ProjectBase.Event;
using ProjectCore.Config;
using ProjectCore.Event;
using ProjectCore.Model;
using ProjectCore.mvvm;
using SkyDriveCore.AppFarm;
using SkyDriveCore.Event;
using SkyDriveCore.ViewModel;
using Xunit;

namespace SkyDrive.Tests
{
    /// <summary>The circle (forum) jobs through CircleViewModel's commands and its pages' events, against CloudServer.</summary>
    public class CircleTests
    {
        /// <summary>
        /// Set by OpenCircle: me is the account left logged in, poster a second circle member.
        /// </summary>
        private static string me, poster;
        private static CloudServer.Circle circle;

        /// <summary>Logs in a circle member, loads the circle list and opens the circle (its first page of subjects).</summary>
        private static CircleViewModel OpenCircle(int subjects, params long[] posterFiles)
        {
            // The poster is only created, while LoginNew leaves me as the current user.
            poster = AppHost.NewAccount();
            me = AppHost.LoginNew();
            circle = AppHost.Server.AddCircle("circle " + me, me, poster);
            // Subjects are added in order 0 to n-1 by the poster; the list shows them newest
            // first, so "topic 24" leads when 25 exist.
            for (int i = 0; i < subjects; i++)
                AppHost.Server.AddSubject(circle.Gid, poster, "topic " + i, "text of topic " + i);
            var vm = AppHost.Model<CircleViewModel>();
            AppHost.UI(() => vm.GetListCommand.Execute(null));
            // A new account belongs to just this circle, so the list must hold exactly one.
            Assert.True(AppHost.WaitFor(() => vm.CircleList != null && vm.CircleList.Count == 1));
            var info = vm.CircleList[0];
            // The command reads the tapped circle from Sender's DataContext, so a FrameworkElement
            // carrying it is enough.
            AppHost.UI(() => vm.TapItemCommand.Execute(new ExCommandParameter { Sender = new FrameworkElement { DataContext = info } }));
            // Subjects turning non-null marks the circle's first page as loaded.
            Assert.True(AppHost.WaitFor(() => info.Subjects != null));
            return vm;
        }

        private static void TapSubject(CircleViewModel vm, SubjectInfo s)
        {
            // Unlike a circle tap, the subject travels in Parameter; Content turning non-null
            // marks its text as loaded.
            AppHost.UI(() => vm.TapSubjectItemCommand.Execute(new ExCommandParameter { Parameter = s }));
            Assert.True(AppHost.WaitFor(() => s.Content != null));
        }

        [Fact]
        public void CircleListLoadsThroughTheSpacedUrlAndRefreshPicksUpNewCircles()
        {
            var vm = OpenCircle(0);
            // CircleUrl begins with a space, and the list still loads through it.
            Assert.StartsWith(" ", CoreConfig.CircleUrl);
            Assert.Equal(circle.Name, vm.CircleList[0].name);
            // The view model and ApplicationDatas share one list instance.
            Assert.Same(ApplicationDatas.Current.CircleList, vm.CircleList);
            Assert.Equal(NavigaitonEventKeys.TopicListView, AppHost.Page);

            AppHost.Server.AddCircle("second " + me, me);
            // The second circle appears only after both events have fired.
            AppHost.UI(() => EventDispatcher.FireEvent(null, SkyDriveEvent.GetCircleRootList, null));
            AppHost.UI(() => EventDispatcher.FireEvent(null, SkyDriveEvent.RefreshCircleRootList, null));
            Assert.True(AppHost.WaitFor(() => vm.CircleList.Count == 2));
            Assert.Contains(vm.CircleList, c => c.name == "second " + me);
        }

        [Fact]
        public void SubjectsPageRefreshAndSearch()
        {
            // With 25 subjects, the first page holds 20, newest first.
            var vm = OpenCircle(25);
            var info = vm.CurrentCircleInfo;
            Assert.Equal(20, info.Subjects.Count);
            Assert.Equal("topic 24", info.Subjects[0].title);

            // The next page adds the remaining 5, ending with the oldest, "topic 0".
            AppHost.UI(() => vm.MoreSubjectDataCommand.Execute(null));
            Assert.True(AppHost.WaitFor(() => info.Subjects.Count == 25));
            Assert.Equal("topic 0", info.Subjects[24].title);
            // a short last page: nothing more is asked, and the busy flag is released
            AppHost.UI(() => vm.MoreSubjectDataCommand.Execute(null));

            // A subject added after paging should show only through a refresh.
            AppHost.Server.AddSubject(circle.Gid, poster, "topic late", "late text");
            AppHost.ClearPopups();
            AppHost.UI(() => vm.RefreshSubjectListCommand.Execute(null));
            Assert.True(AppHost.WaitPopup(StringResource.RefreshOk));
            // the refresh asks for as many as are shown, so the list keeps its length
            Assert.Equal(25, info.Subjects.Count);
            Assert.Equal("topic late", info.Subjects[0].title);

            // "topic 1" matches "topic 1" and "topic 10" to "topic 19", which gives the 11 results
            // waited for.
            AppHost.UI(() => vm.SearchSubjectCommand.Execute(new ExCommandParameter { Parameter = "topic 1" }));
            Assert.True(AppHost.WaitFor(() => vm.SubjectSearch.Subjects != null && vm.SubjectSearch.Subjects.Count == 11));
            // Search results are kept apart, so the circle's own list is unchanged.
            Assert.Equal(25, info.Subjects.Count);

            // A search fired as an event with the "info" key and no match shows NoSearch and
            // leaves an empty list, not null.
            AppHost.UI(() => EventDispatcher.FireEvent(null, SkyDriveEvent.SubjectSearchInfo, new CommonEventArgs("info", "nowhere")));
            Assert.True(AppHost.WaitPopup(StringResource.NoSearch));
            Assert.True(AppHost.WaitFor(() => vm.SubjectSearch.Subjects.Count == 0));
        }

        [Fact]
        public void SubjectContentAndRepliesWithPaging()
        {
            var vm = OpenCircle(1);
            var s = vm.CurrentCircleInfo.Subjects[0];
            TapSubject(vm, s);
            Assert.Equal(NavigaitonEventKeys.TopicDetail, AppHost.Page);
            Assert.Equal("text of topic 0", s.Content);
            Assert.Contains("&method=subjectContent", s.content_url);
            // Opening the subject counts one browse on the server.
            Assert.Equal(1, AppHost.Server.Subjects.Single(x => x.Tid.ToString() == s.tid).Browse);

            var subject = AppHost.Server.Subjects.Single(x => x.Tid.ToString() == s.tid);
            // 21 replies are added under Server.Sync with ids from 9000000, one more than a page.
            lock (AppHost.Server.Sync)
                for (int i = 0; i < 21; i++)
                    subject.Replies.Add(new CloudServer.SubjectReply { Id = 9000000 + i, Creator = AppHost.Server.UserByAccount(poster), Content = "reply " + i });
            AppHost.UI(() => vm.GetSubjectReplyListCommand.Execute(null));
            // The first page holds 20 replies, while ReplieTotal reports all 21.
            Assert.True(AppHost.WaitFor(() => s.SubjectReplies != null && s.SubjectReplies.Count == 20));
            Assert.Equal(21, s.ReplieTotal);
            Assert.Equal(NavigaitonEventKeys.RespondTopicView, AppHost.Page);
            // The next page adds the last reply, "reply 20".
            AppHost.UI(() => vm.MoreSubjectReplyDataCommand.Execute(null));
            Assert.True(AppHost.WaitFor(() => s.SubjectReplies.Count == 21));
            Assert.Equal("reply 20", s.SubjectReplies[20].content);
        }

        [Fact]
        public void NewSubjectAppearsAfterRefresh()
        {
            var vm = OpenCircle(1);
            var info = vm.CurrentCircleInfo;
            AppHost.ClearPopups();
            // The handler reads the "title" and "content" entries.
            var args = new CommonEventArgs("title", "my title");
            args.Add("content", "my words");
            // Fired with CoreEventKeys.Circle before the event key, as the new-subject page does.
            AppHost.UI(() => EventDispatcher.FireEvent(null, CoreEventKeys.Circle, SkyDriveEvent.NewSubjectInfo, args));
            Assert.True(AppHost.WaitPopup(StringResource.SubjectCreateSucces));
            // The new subject joins the list at the top.
            Assert.True(AppHost.WaitFor(() => info.Subjects.Count == 2));
            Assert.Equal("my title", info.Subjects[0].title);
            var created = AppHost.Server.Subjects.Single(x => x.Gid == circle.Gid && x.Title == "my title");
            Assert.Equal(me, created.Creator.Account);
            Assert.Equal("my words", created.Content);
            // The list updates with no RefreshOk popup.
            Assert.DoesNotContain(AppHost.Popups, p => p.Contains(StringResource.RefreshOk));
        }

        [Fact]
        public void NewSubjectWithFilesShowsThemAsAttachments()
        {
            var vm = OpenCircle(0);
            var u = AppHost.Server.UserByAccount(me);
            // Each server file becomes an SdFileInfo with its id, pick code, and the same area and
            // category used to add it.
            var files = new[] { "a.txt", "b.txt" }.Select(n => AppHost.Server.AddFile(u, 1, 0, n, new byte[] { 1 }))
                .Select(f => new SdFileInfo { Id = f.Id.ToString(), area_id = "1", category_id = "0", pick_code = f.PickCode }).ToList();
            var args = new CommonEventArgs("content", "with files");
            args.Add("affixfiles", files);
            AppHost.UI(() => EventDispatcher.FireEvent(null, CoreEventKeys.Circle, SkyDriveEvent.NewSubjectInfo, args));
            Assert.True(AppHost.WaitFor(() => vm.CurrentCircleInfo.Subjects.Count == 1));
            var s = vm.CurrentCircleInfo.Subjects[0];
            TapSubject(vm, s);
            AppHost.UI(() => vm.GetSubjectAffixFileListCommand.Execute(null));
            Assert.True(AppHost.WaitFor(() => s.AffixFiles != null));
            // Sorted because the test checks which files are attached, not their order.
            Assert.Equal(new[] { "a.txt", "b.txt" }, s.AffixFiles.Select(f => f.file_name).OrderBy(n => n));
        }

        [Fact]
        public void ReplyAppearsInRepliesAndAFailedReplyShowsTheErrorAndFreesTheCommands()
        {
            var vm = OpenCircle(1);
            var s = vm.CurrentCircleInfo.Subjects[0];
            TapSubject(vm, s);
            AppHost.UI(() => vm.GetSubjectReplyListCommand.Execute(null));
            Assert.True(AppHost.WaitFor(() => s.SubjectReplies != null));

            AppHost.UI(() => EventDispatcher.FireEvent(null, CoreEventKeys.Circle, SkyDriveEvent.ReplySubjectInfo, new CommonEventArgs("content", "my reply")));
            Assert.True(AppHost.WaitPopup(StringResource.SendSucces));
            // The sent reply shows in the list, and the server records me as its creator.
            Assert.True(AppHost.WaitFor(() => s.SubjectReplies.Count == 1));
            Assert.Equal("my reply", s.SubjectReplies[0].content);
            Assert.Equal(me, AppHost.Server.Subjects.Single(x => x.Tid.ToString() == s.tid).Replies[0].Creator.Account);

            // Empty content gets the server's error as a popup.
            AppHost.UI(() => EventDispatcher.FireEvent(null, CoreEventKeys.Circle, SkyDriveEvent.ReplySubjectInfo, new CommonEventArgs("content", "")));
            Assert.True(AppHost.WaitPopup("内容不能为空"));
            // A refresh after the failed reply still runs, showing the commands were freed.
            AppHost.Server.AddSubject(circle.Gid, poster, "after failure", "x");
            AppHost.UI(() => vm.RefreshSubjectListCommand.Execute(null));
            Assert.True(AppHost.WaitFor(() => vm.CurrentCircleInfo.Subjects.Count == 2));
        }

        [Fact]
        public void AttachmentsListAndResaveIntoTheDrive()
        {
            // A separate account owns the attachment; it is added to the circle's members below
            // before it posts.
            string posterAccount = AppHost.NewAccount();
            var file = AppHost.Server.AddFile(AppHost.Server.UserByAccount(posterAccount), 1, 0, "shared.txt", new byte[] { 1, 2, 3 });
            var vm = OpenCircle(0);
            lock (AppHost.Server.Sync) circle.Members.Add(AppHost.Server.UserByAccount(posterAccount).Id);
            // The subject is added after the circle was opened, so a refresh is needed to show it.
            AppHost.Server.AddSubject(circle.Gid, posterAccount, "with file", "see file", file.Id);
            AppHost.UI(() => vm.RefreshSubjectListCommand.Execute(null));
            Assert.True(AppHost.WaitFor(() => vm.CurrentCircleInfo.Subjects.Count == 1));
            var s = vm.CurrentCircleInfo.Subjects[0];
            TapSubject(vm, s);
            Assert.Equal(1, s.attachment_count);

            AppHost.UI(() => vm.GetSubjectAffixFileListCommand.Execute(null));
            Assert.True(AppHost.WaitFor(() => s.AffixFiles != null));
            Assert.Equal("shared.txt", s.AffixFiles.Single().file_name);
            Assert.Equal(file.PickCode, s.AffixFiles[0].pickcode);

            AppHost.ClearPopups();
            // Resaving another member's attachment copies it into my drive.
            AppHost.UI(() => vm.ResaveSubjectAffixFileListCommand.Execute(null));
            Assert.True(AppHost.WaitPopup(StringResource.FileResaved));
            // Exactly one live copy with the same SHA-1 ends up in my files.
            var mine = AppHost.Server.UserByAccount(me).Files.Where(f => f.Name == "shared.txt" && !f.Deleted).ToList();
            Assert.Single(mine);
            Assert.Equal(file.Sha1, mine[0].Sha1);
        }

        [Fact]
        public void OwnAttachmentIsNotResavedAndAFailedListShowsTheError()
        {
            var vm = OpenCircle(0);
            // My own file attached to my own subject should not be resaved.
            var file = AppHost.Server.AddFile(AppHost.Server.UserByAccount(me), 1, 0, "own.txt", new byte[] { 7 });
            AppHost.Server.AddSubject(circle.Gid, me, "mine", "my file", file.Id);
            AppHost.UI(() => vm.RefreshSubjectListCommand.Execute(null));
            Assert.True(AppHost.WaitFor(() => vm.CurrentCircleInfo.Subjects.Count == 1));
            var s = vm.CurrentCircleInfo.Subjects[0];
            TapSubject(vm, s);
            AppHost.UI(() => vm.GetSubjectAffixFileListCommand.Execute(null));
            Assert.True(AppHost.WaitFor(() => s.AffixFiles != null && s.AffixFiles.Count == 1));
            AppHost.ClearPopups();
            AppHost.UI(() => vm.ResaveSubjectAffixFileListCommand.Execute(null));
            Assert.True(AppHost.WaitPopup(StringResource.NotResaved));
            // My files still hold a single own.txt.
            Assert.Single(AppHost.Server.UserByAccount(me).Files, f => f.Name == "own.txt");

            // the member leaves the circle: the attachment list answers with the server's error
            AppHost.Server.AddSubject(circle.Gid, poster, "other", "x");
            AppHost.UI(() => vm.RefreshSubjectListCommand.Execute(null));
            Assert.True(AppHost.WaitFor(() => vm.CurrentCircleInfo.Subjects.Count == 2));
            var other = vm.CurrentCircleInfo.Subjects.Single(x => x.title == "other");
            TapSubject(vm, other);
            // Membership is removed only after the subject is open, so only the attachment request
            // fails.
            lock (AppHost.Server.Sync) circle.Members.Remove(AppHost.Server.UserByAccount(me).Id);
            AppHost.UI(() => vm.GetSubjectAffixFileListCommand.Execute(null));
            Assert.True(AppHost.WaitPopup("您不是该圈子的成员"));
            // A failed attachment request leaves AffixFiles null.
            Assert.Null(other.AffixFiles);

            // A refresh that fails does not block the next one.
            AppHost.ClearPopups();
            // The refresh fails with the same membership error.
            AppHost.UI(() => vm.RefreshSubjectListCommand.Execute(null));
            Assert.True(AppHost.WaitPopup("您不是该圈子的成员"));
            // Rejoining and adding a third subject shows that the next refresh still runs after
            // the failed one.
            lock (AppHost.Server.Sync) circle.Members.Add(AppHost.Server.UserByAccount(me).Id);
            AppHost.Server.AddSubject(circle.Gid, poster, "back again", "x");
            AppHost.UI(() => vm.RefreshSubjectListCommand.Execute(null));
            Assert.True(AppHost.WaitFor(() => vm.CurrentCircleInfo.Subjects.Count == 3));
        }
    }
}
