/*
 * Tests account features end to end: each test starts the app through AppHost, works UserModel
 * commands or fires dispatcher events as a page would, then checks popups,
 * ApplicationDatas.Current.UserInfo and the records AppHost.Server holds. The helpers make fresh
 * mobile numbers, hash passwords the way the server stores them, and wait for the login page or a
 * filled folder listing. Send registers one handler per completion key before it fires the
 * request, so a fast reply is not missed. It removes those handlers afterwards even when an
 * assertion fails.
 */
using System;
using System.Linq;
using System.Text;
using ProjectBase.Event;
using ProjectCore.Config;
using CK = ProjectCore.Event.CoreEventKeys;
using ProjectCore.mvvm;
using ProjectCore.Protocol.SkyDriveProtocol.File;
using ProjectCore.Protocol.UserProtocol;
using SkyDriveCore.AppFarm;
using SkyDriveCore.Event;
using SkyDriveCore.ViewModel;
using Xunit;

namespace SkyDrive.Tests
{
    /// <summary>Register and codes, password, question, nick, face, weibo, friends, mobile and mail share.</summary>
    public class AccountTests
    {
        /// <summary>
        /// Random is not safe for concurrent use, so NewMobile locks on this shared instance.
        /// </summary>
        private static readonly Random random = new Random();

        /// <summary>
        /// Next's upper bound is exclusive, so the suffix runs from 10000000 to 99999999 and each
        /// call gives an 11-digit string such as "13912345678"; repeats are possible but unlikely.
        /// </summary>
        private static string NewMobile() { lock (random) return "139" + random.Next(10000000, 100000000); }

        /// <summary>
        /// Server records keep CloudServer's hex SHA-1 of the plain password, so comparisons go
        /// through the same function.
        /// </summary>
        private static string Sha1(string s) { return CloudServer.CloudServer.Sha1Hex(s); }

        /// <summary>
        /// Read on every access, so assertions made after a new login see the UserInfo that login
        /// produced.
        /// </summary>
        private static LoginResponse Info { get { return ApplicationDatas.Current.UserInfo; } }

        /// <summary>
        /// Returns the UserModel only once the login page is current, so commands run against the
        /// page that handles them; Assert.True fails the test if WaitFor reports false.
        /// </summary>
        private static UserModel LaunchAtLogin()
        {
            AppHost.Launch(true);
            Assert.True(AppHost.WaitFor(() => AppHost.Page == NavigaitonEventKeys.Login));
            return AppHost.Model<UserModel>();
        }

        private static void WaitListing()
        {
            // Done means the folder model holds a non-empty file list and the main page is shown;
            // a drive with no files would make this wait fail.
            var folders = AppHost.Model<FolderViewModel>();
            Assert.True(AppHost.WaitFor(() => folders.Floder != null && folders.Floder.Files != null && folders.Floder.Files.Count > 0));
            Assert.Equal(NavigaitonEventKeys.MainPage, AppHost.Page);
        }

        /// <summary>Fires a request event as its page would; waits for all completes, returns the first's reply.</summary>
        private static T Send<T>(string key, object requst, params string[] completes)
        {
            // One slot per completion key; handler i writes only got[i], so the wait below can
            // tell which completions have arrived.
            var got = new CommonEventArgs[completes.Length];
            // The delegates are kept in an array so the same instances can be unregistered in
            // finally; a new lambda would not match the registered one.
            var handlers = completes.Select((k, i) => (Handler)((s, e) => got[i] = e)).ToArray();
            for (int i = 0; i < completes.Length; i++) EventDispatcher.RegisterHandler(completes[i], handlers[i]);
            try
            {
                // The request travels under BaseEventKeys.Protocol and is fired on the UI thread,
                // as the page's own code would.
                AppHost.UI(() => EventDispatcher.FireEvent(key, new CommonEventArgs(BaseEventKeys.Protocol, requst)));
                // Every completion must arrive, not only the first: with MobilShareComplete and
                // ShareFileComplete, both must fire before Send returns.
                Assert.True(AppHost.WaitFor(() => got.All(g => g != null)));
                // Only the first key's Protocol payload is returned; it is null when that
                // completion carried none, as the last check in MobileShareRoundTrip shows.
                return got[0].Get<T>(BaseEventKeys.Protocol);
            }
            finally
            {
                // Unregistering in finally keeps a failed wait from leaving handlers that would
                // write into this call's array during later events.
                for (int i = 0; i < completes.Length; i++) EventDispatcher.UnRegisterHandler(completes[i], handlers[i]);
            }
        }

        [Fact]
        public void RegisterWithValiCodeLogsIn()
        {
            string mobile = NewMobile();
            var user = LaunchAtLogin();
            // The password is set before the code is requested, so the later Register call has
            // everything except the code.
            AppHost.UI(() => { user.UserName = mobile; user.Password = "secret1"; user.GetValiCodeCommand.Execute(null); });
            Assert.True(AppHost.WaitPopup(StringResource.ValiCodeSend));
            // The code is read from the server's record because the app only shows that it was
            // sent.
            string code = AppHost.Server.LastValiCode(mobile);
            Assert.NotNull(code);

            // A correct code registers and logs in, which WaitListing confirms by reaching the
            // main page.
            AppHost.UI(() => { user.ValiCode = code; user.RegisterCommand.Execute(null); });
            WaitListing();
            Assert.Equal(mobile, Info.mobile);
            // The server keeps only the SHA-1 of the password, not the text.
            Assert.Equal(Sha1("secret1"), AppHost.Server.UserByAccount(mobile).PasswordSha1);
        }

        [Fact]
        public void InvalidAccountOrShortPasswordSendsNothingMailCodeAndWrongCode()
        {
            var user = LaunchAtLogin();
            // Both commands run in one UI call, so a single bad name exercises the code request
            // and the register path together.
            Action<string> both = name => AppHost.UI(() => { user.UserName = name; user.Password = "secret1"; user.GetValiCodeCommand.Execute(null); user.RegisterCommand.Execute(null); });
            // "12345" is all digits and fails as a mobile, while "not-an-address" fails as a mail
            // address, as the two popup checks show.
            both("12345");
            Assert.True(AppHost.WaitPopup(StringResource.Mobile_Invalid));
            both("not-an-address");
            Assert.True(AppHost.WaitPopup(StringResource.Mail_Invalid));
            string mobile = NewMobile();
            // The mobile is valid but the password has five characters, so only the length check
            // stops it.
            AppHost.UI(() => { user.UserName = mobile; user.Password = "12345"; user.RegisterCommand.Execute(null); });
            Assert.True(AppHost.WaitPopup(StringResource.Password_LenghtInvalid));
            // No invalid input got as far as a sending or registering popup.
            Assert.DoesNotContain(AppHost.Popups, p => p.Contains(StringResource.Registering) || p.Contains(StringResource.ValiCodeSending));
            // The invalid inputs also never reached the server.
            Assert.True(AppHost.Server.LastValiCode("12345") == null && AppHost.Server.LastValiCode("not-an-address") == null);
            Assert.Null(AppHost.Server.UserByAccount(mobile));

            // The first six hex characters of a new GUID keep the mail unique per run.
            string mail = "reg_" + Guid.NewGuid().ToString("N").Substring(0, 6) + "@example.com";
            AppHost.UI(() => { user.UserName = mail; user.Password = "secret1"; user.GetValiCodeCommand.Execute(null); });
            Assert.True(AppHost.WaitPopup(StringResource.ValiCodeSend));
            Assert.NotNull(AppHost.Server.LastValiCode(mail));
            // A code that does not match the issued one is refused, and no account is created.
            AppHost.UI(() => { user.ValiCode = "000000"; user.RegisterCommand.Execute(null); });
            Assert.True(AppHost.WaitPopup("验证码错误"));
            Assert.Null(AppHost.Server.UserByAccount(mail));
        }

        [Fact]
        public void QuestionThenChangePasswordNextLoginUsesTheNewOne()
        {
            string account = AppHost.LoginNew();
            var u = AppHost.Server.UserByAccount(account);
            // The question is set straight on the server record, under Server.Sync like the other
            // direct edits to server state.
            lock (AppHost.Server.Sync) { u.QuestionKey = "q7"; u.Question = "pet?"; u.Answer = "cat"; }
            var user = AppHost.Model<UserModel>();
            AppHost.UI(() => user.GetUserQuestionCommand.Execute(null));
            Assert.True(AppHost.WaitFor(() => user.UserQuestion == "pet?"));
            // The question key lands in the login info, while the question text lands on the view
            // model.
            Assert.Equal("q7", Info.user_question_key);

            // The event carries the keys the password handler reads; the answer is always "cat",
            // matching the record above.
            Action<string, string, string> change = (old, pwd, confirm) =>
            {
                var e = new CommonEventArgs();
                e.Add("sourcePwd", old); e.Add("newPwd", pwd); e.Add("confirmPwd", confirm); e.Add("answer", "cat");
                AppHost.UI(() => EventDispatcher.FireEvent(SkyDriveEvent.UpdataUserPasswordInfo, e));
            };
            // Failures come first (length, mismatch, wrong old password), and the hash is checked
            // unchanged before the one valid change.
            change("secret1", "abc", "abc");
            Assert.True(AppHost.WaitPopup("密码长度在6-20之间"));
            change("secret1", "newpass1", "newpass2");
            Assert.True(AppHost.WaitPopup("两次密码输入不一致"));
            change("wrongpw", "newpass1", "newpass1");
            Assert.True(AppHost.WaitPopup("原密码错误"));
            Assert.Equal(Sha1("secret1"), u.PasswordSha1);
            change("secret1", "newpass1", "newpass1");
            Assert.True(AppHost.WaitPopup(StringResource.UpdataPwdSucces));
            Assert.Equal(Sha1("newpass1"), u.PasswordSha1);

            // Relaunching to the login page and typing the new password proves the server accepts
            // it.
            LaunchAtLogin();
            AppHost.TypeLogin(account, "newpass1");
            WaitListing();
        }

        [Fact]
        public void ChangedPasswordIsSavedSoTheNextStartAutoLogsIn()
        {
            string account = AppHost.LoginNew();
            var e = new CommonEventArgs();
            // No "answer" entry here, unlike the previous test, and the change still succeeds.
            e.Add("sourcePwd", "secret1"); e.Add("newPwd", "newpass1"); e.Add("confirmPwd", "newpass1");
            AppHost.UI(() => EventDispatcher.FireEvent(SkyDriveEvent.UpdataUserPasswordInfo, e));
            Assert.True(AppHost.WaitPopup(StringResource.UpdataPwdSucces));
            // Launch(false) reaches the listing with no TypeLogin call, so the saved new password
            // must log in by itself.
            AppHost.Launch(false);
            WaitListing();
            Assert.Equal(account, Info.email);
        }

        [Fact]
        public void GetUserSpaceKeepsTheSpaceInUserInfo()
        {
            string account = AppHost.LoginNew();
            // A 1234-byte file gives the used space a known value to wait for.
            AppHost.Server.AddFile(AppHost.Server.UserByAccount(account), 1, 0, "space.txt", new byte[1234]);
            AppHost.UI(() => AppHost.Model<UserModel>().GetUserSpace.Execute(null));
            // The wait is on UserInfo's sapce, not on the view model, so the reply must be stored
            // there.
            Assert.True(AppHost.WaitFor(() => Info.sapce.byte_size_used == 1234));
        }

        [Fact]
        public void UpdataNickShowsTipAndKeepsTheName()
        {
            string account = AppHost.LoginNew(), nick = "nick" + Guid.NewGuid().ToString("N").Substring(0, 6);
            var user = AppHost.Model<UserModel>();
            // The nick travels in the command parameter's Parameter.
            AppHost.UI(() => user.UpdataNickCommand.Execute(new ExCommandParameter { Parameter = nick }));
            Assert.True(AppHost.WaitPopup("修改昵称成功"));
            Assert.Equal(nick, Info.user_name);
            Assert.Equal(nick, AppHost.Server.UserByAccount(account).Name);
        }

        [Fact]
        public void UpdataFaceKeepsTheNewFace()
        {
            // A GUID under the server's BaseUrl keeps the face address unique per run.
            string account = AppHost.LoginNew(), face = AppHost.Server.BaseUrl + "/face/" + Guid.NewGuid().ToString("N");
            var requst = new UpdataFaceRequst { face_l = face + "_l.jpg", face_m = face + "_m.jpg", face_s = face + "_s.jpg" };
            // The request is prepared through ApplicationService on the UI thread before it is
            // sent, as MailShareReachesTheServer also does.
            AppHost.UI(() => ApplicationService.GetRequstBase(requst));
            Send<UpdataFaceResponse>(CK.UpdataUserFace, requst, CK.UpdataUserFaceComplete);
            // Of the three sizes, the medium one becomes both Info.face and the server's Face.
            Assert.Equal(face + "_m.jpg", Info.face);
            Assert.Equal(face + "_m.jpg", AppHost.Server.UserByAccount(account).Face);
        }

        [Fact]
        public void WeiboCommandsPostAndShowTheResult()
        {
            AppHost.LoginNew();
            var user = AppHost.Model<UserModel>();
            AppHost.UI(() => user.GetWeibo.Execute(null));
            Assert.True(AppHost.WaitPopup(StringResource.SendSucces));
            // Clearing the popups makes the next wait see a fresh SendSucces, not the one GetWeibo
            // left.
            AppHost.ClearPopups();
            AppHost.UI(() => user.WeiboUpdata.Execute(new ExCommandParameter { Parameter = "hello" }));
            Assert.True(AppHost.WaitPopup(StringResource.SendSucces));
            // Empty text is refused with its own popup.
            AppHost.UI(() => user.WeiboUpdata.Execute(new ExCommandParameter { Parameter = "" }));
            Assert.True(AppHost.WaitPopup("weibo is empty"));
        }

        [Fact]
        public void FriendListUsesTheLoginFriendsUrlAndSearchFindsOne()
        {
            // The other account exists before login, so the friend list served at login can
            // include it.
            string other = AppHost.NewAccount();
            // CoreConfig is static; the URL is restored in finally so later tests see the value
            // they started with.
            string start = CoreConfig.FriendListUrl;
            CoreConfig.FriendListUrl = "http://127.0.0.1:1/proapi/"; // unreachable, as the built-in default: only friends_url works
            try { AppHost.LoginNew(); }
            finally { CoreConfig.FriendListUrl = start; }
            var user = AppHost.Model<UserModel>();
            AppHost.UI(() => EventDispatcher.FireEvent(SkyDriveEvent.FriendList, new CommonEventArgs()));
            Assert.True(AppHost.WaitFor(() => user.FriendList.Any(f => f.email == other)));

            // Searching by the part before '@' must find exactly that one friend.
            AppHost.UI(() => user.SearchFriendListCommand.Execute(new ExCommandParameter { Parameter = other.Substring(0, other.IndexOf('@')) }));
            Assert.True(AppHost.WaitFor(() => user.SearchFriends != null && user.SearchFriends.Count == 1 && user.SearchFriends[0].email == other));
            // A term that matches nothing leaves SearchFriends null, not an empty list.
            AppHost.UI(() => user.SearchFriendListCommand.Execute(new ExCommandParameter { Parameter = "none" + Guid.NewGuid().ToString("N") }));
            Assert.True(AppHost.WaitFor(() => user.SearchFriends == null));
        }

        [Fact]
        public void MobileShareRoundTrip()
        {
            string mobile = NewMobile();
            // The recipient is registered by mobile, so the share below can address it by number.
            var to = AppHost.Server.AddUser(mobile, "secret1");
            string account = AppHost.LoginNew();
            var file = AppHost.Server.AddFile(AppHost.Server.UserByAccount(account), 1, 0, "shared.txt", Encoding.UTF8.GetBytes("hello"));
            // The ids and area and category values match the file just added for the sharer.
            var share = new MobilShareRequst { user_id = Info.user_id, source = Info.resource, aid = "1", cid = "0", mobile = mobile, file_id = file.Id.ToString() };
            // Send waits for both MobilShareComplete and ShareFileComplete, but reads the reply
            // from the first.
            Assert.True(Send<MobilShareResponse>(CK.MobilShare, share, CK.MobilShareComplete, CK.ShareFileComplete).state);

            // From here on the test acts as the recipient.
            LaunchAtLogin();
            AppHost.TypeLogin(mobile, "secret1");
            WaitListing();
            // The recipient's id and resource are captured for all later requests.
            string uid = Info.user_id, src = Info.resource;
            // The reply read is the one ShareFileMange hands on with ShareFileListComplete.
            Func<MobilShareFileListResponse> list = () => Send<MobilShareFileListResponse>(CK.MobilShareFileList,
                new MobilShareFileListRequst { user_id = uid, source = src }, CK.ShareFileListComplete, CK.MobilShareFileListComplete);
            // Exactly one share is listed for the recipient, the one just sent.
            var item = Assert.Single(list().data);
            Assert.Equal("shared.txt", item.Name);
            Assert.Equal(mobile, item.mobile);

            // The share's code from the list names it for both resave and remove.
            var resave = new MobilShareResaveRequst { user_id = uid, source = src, code = item.code };
            Assert.True(Send<MobilShareResaveResponse>(CK.MobilShareFileResave, resave, CK.MobilShareFileResaveComplete, CK.ShareFileResaveComplete).state);
            // Resave copies the bytes into the recipient's own files.
            Assert.Contains(to.Files, f => f.Name == "shared.txt" && Encoding.UTF8.GetString(f.Bytes) == "hello");

            var remove = new MobilShareRemoveRequst { user_id = uid, source = src, code = item.code };
            Assert.True(Send<MobilShareRemoveResponse>(CK.MobilShareFileDelete, remove, CK.MobilShareFileDeleteComplete, CK.ShareFileDeleteComplete).state);
            Assert.Empty(list().data); // the service's "data":"" reads as an empty list

            // Fired without Send because the outcome checked is a popup, not a reply payload.
            AppHost.UI(() => EventDispatcher.FireEvent(CK.MobilShareFileResave, new CommonEventArgs(BaseEventKeys.Protocol, resave)));
            Assert.True(AppHost.WaitPopup("分享不存在")); // a share gone: ShareFileMange shows the error

            // A request that got no reply (the service's completion carries no protocol) is still handed on.
            Assert.Null(Send<MobilShareFileListResponse>(CK.MobilShareFileListComplete, null, CK.ShareFileListComplete));
        }

        [Fact]
        public void MailShareReachesTheServer()
        {
            // The sharer's own file is used, so the first mail share succeeds.
            string account = AppHost.LoginNew();
            var file = AppHost.Server.AddFile(AppHost.Server.UserByAccount(account), 1, 0, "mail.txt", Encoding.UTF8.GetBytes("hi"));
            var requst = new MailShareRequst { aid = "1", cid = "0", file_id = file.Id.ToString(), email = "friend@example.com" };
            AppHost.UI(() => ApplicationService.GetRequstBase(requst));
            Assert.True(Send<MailShareResponse>(CK.MailShare, requst, CK.MailShareComplete).state);

            // Reusing the request with file_id "1" makes the server refuse it; the reply has state
            // false and the server's error text.
            requst.file_id = "1";
            var failed = Send<MailShareResponse>(CK.MailShare, requst, CK.MailShareComplete);
            Assert.False(failed.state);
            Assert.Equal("文件不存在", failed.error);
        }
    }
}
