/*
 * Sends message, notice, attachment and feedback requests the way a message page does, by firing
 * request events, and awaits the matching completion events. Call handles one round trip: it
 * registers a completion handler, fills the request's shared fields, fires on the UI thread,
 * waits, unregisters, and returns the parsed reply. Each test then checks the reply against the
 * server's own records, reading them under Server.Sync. Accounts are created with NewAccount or
 * LoginNew, and the one logged in last is the one the requests run as.
 */
using System;
using System.Linq;
using System.Threading;
using ProjectBase.Event;
using ProjectCore.Event;
using ProjectCore.Protocol;
using ProjectCore.Protocol.Msg;
using SkyDriveCore.AppFarm;
using SkyDriveCore.Event;
using SkyDriveCore.ViewModel;
using Xunit;

namespace SkyDrive.Tests
{
    /// <summary>Messages, notices, attachments and feedback: the request events a message page fires, through MsgService and OtherService against CloudServer.</summary>
    public class MessageTests
    {
        /// <summary>Fires key with the request as a page does (source and user_id filled) and returns the completion's parsed reply.</summary>
        private static T Call<T>(string key, string completeKey, object request) where T : class
        {
            T reply = null;
            bool done = false;
            // Takes the reply stored under the Protocol key. Null event arguments leave reply
            // null, which the NotNull check below then fails on.
            Handler h = (s, e) => { reply = e == null ? null : e.Get<T>(BaseEventKeys.Protocol); done = true; };
            // Registered before firing, so a completion that arrives at once is still caught.
            EventDispatcher.RegisterHandler(completeKey, h);
            try
            {
                var r = request as SkyDriveRequstBase;
                // Only SkyDriveRequstBase requests get source and user_id filled; any other
                // request is sent as given.
                if (r != null) ApplicationService.GetRequstBase(r);
                AppHost.UI(() => EventDispatcher.FireEvent(key, new CommonEventArgs(BaseEventKeys.Protocol, request)));
                Assert.True(AppHost.WaitFor(() => done));
            }
            finally { EventDispatcher.UnRegisterHandler(completeKey, h); }
            Assert.NotNull(reply);
            return reply;
        }

        [Fact]
        public void MessageSentByOneAccountIsInTheOthersTopicsContentAndUnreadCount()
        {
            string b = AppHost.NewAccount();
            // a logs in last, so the send below runs as a, while b exists only on the server.
            string a = AppHost.LoginNew();
            var ua = AppHost.Server.UserByAccount(a);
            var ub = AppHost.Server.UserByAccount(b);
            var sent = Call<SendUserMsgResponse>(CoreEventKeys.SendUserMsg, CoreEventKeys.SendUserMsgComplete,
                new SendUserMsgRequst { from_user_id = ua.Id.ToString(), from_user_name = ua.Name, to_user_id = ub.Id.ToString(), to_user_name = ub.Name, body = "hello b" });
            Assert.True(sent.state);
            CloudServer.Message m;
            lock (AppHost.Server.Sync) m = AppHost.Server.Messages.Single(x => x.Id.ToString() == sent.msg_id);
            Assert.Same(ua, m.From);
            Assert.Same(ub, m.To);

            // Relaunches and signs in as b to read the message from the receiving side.
            AppHost.Launch(true);
            Assert.True(AppHost.WaitFor(() => AppHost.Page == NavigaitonEventKeys.Login));
            AppHost.TypeLogin(b, "secret1");
            var folders = AppHost.Model<FolderViewModel>();
            // Waits for the root listing, so login has finished before the message calls use b's
            // session.
            Assert.True(AppHost.WaitFor(() => folders.Floder != null && folders.Floder.Files != null && folders.Floder.Files.Count > 0));
            Assert.Equal(1, Call<UnreadUserMsgCountResponse>(CoreEventKeys.CheckUnreadUserMsgCount, CoreEventKeys.CheckUnreadUserMsgCountComplete, new UnreadUserMsgCountRequst()).count);
            var topics = Call<TopicListResponse>(CoreEventKeys.GetTopicList, CoreEventKeys.GetTopicListComplete, new TopicListRequst());
            var topic = Assert.Single(topics.data);
            Assert.Equal(m.TopicId.ToString(), topic.topic_id);
            Assert.Equal(ua.Name, topic.user_name);
            Assert.Equal("hello b", topic.body);
            Assert.True(topic.new_msg);

            var msgs = Call<UserMsgListResponse>(CoreEventKeys.GetUserMsgList, CoreEventKeys.GetUserMsgListComplete, new UserMsgListRequst { msg_id = topic.msg_id, topic_id = topic.topic_id });
            var msg = Assert.Single(msgs.data);
            Assert.Equal("hello b", msg.body);
            Assert.Equal(ua.Id.ToString(), msg.from_user_id);
            // Fetching the message list marks the message read, so the unread count drops from 1
            // to 0.
            Assert.Equal(0, Call<UnreadUserMsgCountResponse>(CoreEventKeys.CheckUnreadUserMsgCount, CoreEventKeys.CheckUnreadUserMsgCountComplete, new UnreadUserMsgCountRequst()).count);
        }

        [Fact]
        public void FriendNoticeCountListContentWithBodyFixUpAndAccept()
        {
            string b = AppHost.NewAccount();
            string a = AppHost.LoginNew();
            // The text contains quotes and $0, and the notice content below must carry it through
            // unchanged.
            var n = AppHost.Server.AddFriendNotice(a, b, "hi \"there\" $0");
            Assert.Equal(1, Call<UnreadSysMsgCountResponse>(CoreEventKeys.CheckUnreadSysMsgCount, CoreEventKeys.CheckUnreadSysMsgCountComplete, new UnreadSysMsgCountRequst()).count);
            var list = Call<SysMsgListResponse>(CoreEventKeys.GetSysMsgList, CoreEventKeys.GetSysMsgListComplete, new SysMsgListRequst());
            Assert.Equal(n.Id.ToString(), Assert.Single(list.data).notice_id);

            var info = Call<SysMsgInfoResponse>(CoreEventKeys.GetSysMsgInfo, CoreEventKeys.GetSysMsgInfoComplete, new SysMsgInfoRequst { notice_id = n.Id.ToString() });
            Assert.True(info.state);
            Assert.Equal(n.Id.ToString(), info.content.notice_id);
            // The expected body is b's account and a fixed phrase, then CRLF, then the original
            // text as is.
            Assert.Equal(b + " 加您为好友\r\nhi \"there\" $0", info.content.body);
            // Notice id "0" matches nothing, so the reply has state false and the server's
            // message.
            var missing = Call<SysMsgInfoResponse>(CoreEventKeys.GetSysMsgInfo, CoreEventKeys.GetSysMsgInfoComplete, new SysMsgInfoRequst { notice_id = "0" });
            Assert.False(missing.state);
            Assert.Equal("通知不存在", missing.message);

            // Result 0 on this friend notice records DealResult "1" and makes the two accounts
            // friends.
            var deal = Call<SysMsgFeedBackResponse>(CoreEventKeys.SysMsgFeedBack, CoreEventKeys.SysMsgFeedBackComplete, new SysMsgFeedBackRequst { notice_id = n.Id.ToString(), result = 0 });
            Assert.True(deal.state);
            Assert.Equal("1", n.DealResult);
            Assert.True(AppHost.Server.AreFriends(AppHost.Server.UserByAccount(a).Id, AppHost.Server.UserByAccount(b).Id));
        }

        [Fact]
        public void MessageAttachmentListAndResaveIntoTheDrive()
        {
            string b = AppHost.NewAccount();
            var f = AppHost.Server.AddFile(AppHost.Server.UserByAccount(b), 1, 0, "affix.txt", new byte[] { 1, 2, 3 });
            string a = AppHost.LoginNew();
            // b sends a message to a with b's file attached, so the logged-in a reads it and saves
            // it.
            var m = AppHost.Server.SendMessage(b, a, "files", f.Id);
            var msgs = Call<UserMsgListResponse>(CoreEventKeys.GetUserMsgList, CoreEventKeys.GetUserMsgListComplete, new UserMsgListRequst { msg_id = m.Id.ToString(), topic_id = m.TopicId.ToString() });
            string attachment = Assert.Single(msgs.data).attachment_id;
            Assert.Equal(m.Attach.Id, attachment);

            var files = Call<UserMsgAffixFileListResponse>(CoreEventKeys.GetUserMsgAffixFileList, CoreEventKeys.GetUserMsgAffixFileListComplete, new UserMsgAffixFileListRequst { attachment_id = attachment, type = "msg" });
            var affix = Assert.Single(files.data);
            Assert.Equal("affix.txt", affix.file_name);
            // Before resaving, the attachment is reported as not yet received ("0").
            Assert.Equal("0", affix.is_received);

            var saved = Call<ResaveFileToSkyDriveResponse>(CoreEventKeys.ResaveFileToSkyDrive, CoreEventKeys.ResaveFileToSkyDriveComplete, new ResaveFileToSkyDriveRequst { attachment_id = attachment });
            Assert.True(saved.state);
            lock (AppHost.Server.Sync)
                Assert.Contains(AppHost.Server.UserByAccount(a).Files, x => x.Name == "affix.txt" && x.Aid == 1 && x.Bytes.SequenceEqual(f.Bytes));
        }

        [Fact]
        public void FeedbackReachesTheServerOnce()
        {
            string a = AppHost.LoginNew();
            // A unique text, so Single below only matches this test's feedback.
            string text = "feedback " + Guid.NewGuid().ToString("N");
            var reply = Call<FeedBackResponse>(CoreEventKeys.FeedBack, CoreEventKeys.FeedBackComplete, new FeedBackRequst { email = a, titile = "title", messages = text });
            Assert.True(reply.state);
            // Leaves time for a second submission to arrive before Single checks that there is
            // exactly one.
            Thread.Sleep(500);
            lock (AppHost.Server.Sync)
            {
                var fb = Assert.Single(AppHost.Server.Feedbacks, x => x.Messages == text);
                Assert.Equal(a, fb.Email);
                Assert.Equal("306", fb.Appliction);
            }
        }
    }
}
