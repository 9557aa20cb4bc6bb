/*
 * Sends a FileList event carrying a request to a local HTTP listener and checks the reply. The
 * request must arrive as a URL-encoded form POST, and the reply must come back on
 * FileListComplete, either parsed or, when it cannot be parsed, as a NetErr string. The other
 * tests cover EventDispatcher's handler keying, FormSerialize's field output and
 * SerializerHelper's round trip of a mixed folder tree. CommonUrl and the registered handler are
 * process-wide state, so the first test restores both in finally.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using ProjectBase.Event;
using ProjectBase.Util;
using ProjectCore.Config;
using ProjectCore.Event;
using ProjectCore.Model;
using ProjectCore.Protocol.SkyDriveProtocol.File;
using ProjectCore.Protocol.UserProtocol;
using Xunit;

namespace SkyDrive.Tests
{
    /// <summary>The request path as the services join it, and the base library's rules the jobs rest on.</summary>
    public class CoreTests
    {
        [Fact]
        public void RequestEventReachesServerAsFormAndReplyComesBackParsedOrAsNetErr()
        {
            AppHost.Launch(true);
            string url;
            var listener = AppHost.Listen(out url);
            string body = null, method = null, reply = "{\"state\":true,\"count\":1,\"data\":[{\"file_id\":\"7\",\"file_name\":\"a b.txt\"}]}";
            // The server thread answers exactly two requests, each time with whatever reply holds
            // when the request arrives. That is why reply is changed before the second event.
            var thread = new Thread(() =>
            {
                for (int i = 0; i < 2; i++)
                {
                    var c = listener.GetContext();
                    method = c.Request.HttpMethod;
                    body = new StreamReader(c.Request.InputStream).ReadToEnd();
                    byte[] b = Encoding.UTF8.GetBytes(reply);
                    c.Response.OutputStream.Write(b, 0, b.Length);
                    c.Response.Close();
                }
            });
            thread.Start();
            string saved = CoreConfig.CommonUrl;
            CommonEventArgs result = null;
            Handler done = (s, e) => result = e;
            try
            {
                // Requests go to CommonUrl, pointed here at the listener's url plus "/wp".
                CoreConfig.CommonUrl = url + "/wp";
                EventDispatcher.RegisterHandler(CoreEventKeys.FileListComplete, done);
                var request = new FileListRequest { source = "tok en", user_id = "9", limit = 20, offset = 0 };
                AppHost.UI(() => EventDispatcher.FireEvent(null, CoreEventKeys.FileList, new CommonEventArgs(BaseEventKeys.Protocol, request)));
                Assert.True(AppHost.WaitFor(() => result != null));
                Assert.Equal("POST", method);
                // The space in "tok en" must reach the server encoded as %20.
                Assert.Contains("source=tok%20en", body);
                Assert.Contains("user_id=9", body);
                Assert.Contains("limit=20", body);
                var response = result.Get<FileListResponse>(BaseEventKeys.Protocol);
                Assert.True(response.state);
                Assert.Equal("a b.txt", response.data[0].file_name);

                result = null;
                // A reply that is not valid JSON yields no FileListResponse. The event still
                // completes, carrying a NetErr string.
                reply = "{broken";
                AppHost.UI(() => EventDispatcher.FireEvent(null, CoreEventKeys.FileList, new CommonEventArgs(BaseEventKeys.Protocol, request)));
                Assert.True(AppHost.WaitFor(() => result != null));
                Assert.Null(result.Get<FileListResponse>(BaseEventKeys.Protocol));
                Assert.NotNull(result.Get<string>(CoreConfig.NetErr));
            }
            finally
            {
                // The handler is unregistered and CommonUrl restored even if an assert failed, so
                // other tests do not hit the stopped listener.
                EventDispatcher.UnRegisterHandler(CoreEventKeys.FileListComplete, done);
                CoreConfig.CommonUrl = saved;
                listener.Stop();
            }
        }

        [Fact]
        public void EventBusKeepsKeyTypesApartAndUnregisters()
        {
            int a = 0, b = 0;
            Handler ha = (s, e) => a++;
            Handler hb = (s, e) => b++;
            EventDispatcher.RegisterHandler("Test.Key", ha);
            EventDispatcher.RegisterHandler("Test.Type", "Test.Key", hb);
            // The same handler registered twice runs twice per fire. A handler under a type and
            // key does not run for the plain key.
            EventDispatcher.RegisterHandler("Test.Key", ha);
            EventDispatcher.FireEvent("Test.Key", new CommonEventArgs());
            Assert.Equal(2, a);
            Assert.Equal(0, b);
            EventDispatcher.FireEvent(null, "Test.Type", "Test.Key", null);
            Assert.Equal(1, b);
            // Unregistering the handler removes one of its two registrations, so the next fire
            // takes a from 2 to 3.
            EventDispatcher.UnRegisterHandler("Test.Key", ha);
            EventDispatcher.FireEvent("Test.Key", null);
            Assert.Equal(3, a);
            // Unregistering by key alone removes every handler left under it.
            EventDispatcher.UnRegisterHandler("Test.Key");
            EventDispatcher.FireEvent("Test.Key", null);
            Assert.Equal(3, a);
            EventDispatcher.UnRegisterHandler("Test.Type", "Test.Key", hb);
            // Asking for a value under a different type returns null, here a string for the int 5,
            // instead of throwing.
            Assert.Null(new CommonEventArgs("k", 5).Get<string>("k"));
        }

        [Fact]
        public void FormSerializeWritesInheritedFieldsEncoded()
        {
            // Fields the request inherits, such as user_id, source and from, are written as well
            // as its own. Each value is escaped as Uri.EscapeDataString escapes it.
            var form = FormSerialize.Serialize(new UpdataNickRequst { nick_name = "张 三&", user_id = "12", source = "s" });
            Assert.Contains("nick_name=" + Uri.EscapeDataString("张 三&"), form);
            Assert.Contains("user_id=12", form);
            Assert.Contains("source=s", form);
            Assert.Contains("from=4", form);
        }

        [Fact]
        public void SerializerRoundTripsFolderTreeWithFilesAndFoldersInOneList()
        {
            // Files is typed as the base FileInfoBase, so the round trip must restore each entry's
            // concrete type, order and nesting.
            var root = new FloderInfo { Id = "0", TypeId = "1", Name = "root", Files = new ObservableCollection<FileInfoBase<FloderInfo>>() };
            var child = new FloderInfo { Id = "5", TypeId = "1", Name = "docs", Files = new ObservableCollection<FileInfoBase<FloderInfo>>() };
            child.Files.Add(new SdFileInfo { Id = "8", Name = "inner.txt" });
            root.Files.Add(child);
            root.Files.Add(new SdFileInfo { Id = "9", Name = "a.txt" });
            var back = SerializerHelper.Deserialize<FloderInfo>(SerializerHelper.Serialize(root));
            Assert.Equal("root", back.Name);
            var folder = Assert.IsType<FloderInfo>(back.Files[0]);
            Assert.Equal("docs", folder.Name);
            Assert.Equal("inner.txt", Assert.IsType<SdFileInfo>(folder.Files[0]).Name);
            Assert.Equal("9", Assert.IsType<SdFileInfo>(back.Files[1]).Id);
        }
    }
}
