// Stand-in for the cloud service's social endpoints (notes, circles, messages, attachments, feedback), written from the client's callers.
using System;
using System.Collections.Generic;
using System.Text;

namespace CloudServer
{
    public class Note
    {
        public long Nid;
        public long UserId;
        public string Mark;
        public string Content;
        public long CreateTime;
        public long UpdateTime;
    }

    public class Circle
    {
        public long Gid;
        public string Name;
        public readonly List<long> Members = new List<long>();
        public long CreateTime;
        public int Browse;
    }

    public class Subject
    {
        public long Tid;
        public long Gid;
        public string Title;
        public string Content;
        public User Creator;
        public long CreateTime;
        public long UpdateTime;
        public int Browse;
        /// <summary>Null when the subject has no files.</summary>
        public Attachment Attach;
        public readonly List<SubjectReply> Replies = new List<SubjectReply>();
    }

    public class SubjectReply
    {
        public long Id;
        public User Creator;
        public string Content;
        public long CreateTime;
    }

    /// <summary>Files of a subject or a message, taken from the poster's drive.</summary>
    public class Attachment
    {
        public string Id;
        public User Owner;
        public readonly List<SdFile> Files = new List<SdFile>();
        /// <summary>Users who resaved it into their drive.</summary>
        public readonly HashSet<long> ReceivedBy = new HashSet<long>();
        public Subject Subject;
        public Message Message;
    }

    public class Message
    {
        public long Id;
        public long TopicId;
        public User From;
        public User To;
        public string Body;
        public long Time;
        public bool Read;
        public Attachment Attach;
    }

    public class Notice
    {
        public long Id;
        public User To;
        /// <summary>The asking user of a "friend" notice.</summary>
        public User From;
        public string Type;
        public string Message;
        public long Time;
        public long ReadTime;
        /// <summary>"0" not dealt, "1" accepted, "2" rejected.</summary>
        public string DealResult = "0";
        public long DealTime;
    }

    public class Feedback
    {
        public string Email;
        public string Mobile;
        public string Appliction;
        public string Title;
        public string Messages;
        public string Type;
    }

    public partial class CloudServer
    {
        private const int NotePage = 20;
        private const string NotMember = "您不是该圈子的成员";
        private const string OwnFile = "不能转存自己的文件";

        public readonly List<Note> Notes = new List<Note>();
        public readonly List<Circle> Circles = new List<Circle>();
        public readonly List<Subject> Subjects = new List<Subject>();
        public readonly List<Message> Messages = new List<Message>();
        public readonly List<Notice> Notices = new List<Notice>();
        /// <summary>Every feedback received on /feedback, in arrival order.</summary>
        public readonly List<Feedback> Feedbacks = new List<Feedback>();
        private readonly Dictionary<string, Attachment> attachments = new Dictionary<string, Attachment>();
        private readonly Dictionary<string, long> topics = new Dictionary<string, long>();
        private readonly HashSet<string> friendPairs = new HashSet<string>();

        partial void RegisterSocial()
        {
            prefixes["/note"] = NoteApi;
            prefixes["/circle/proapi"] = CircleApi;
            prefixes["/api/msg/api.php"] = AttachApi;
            prefixes["/msg/proapi"] = MsgApi;
            prefixes["/feedback"] = FeedbackApi;
        }

        #region setup
        /// <summary>Adds a circle whose members are the given accounts.</summary>
        public Circle AddCircle(string name, params string[] memberAccounts)
        {
            lock (Sync)
            {
                var g = new Circle { Gid = NextId(), Name = name, CreateTime = Now() };
                foreach (var a in memberAccounts) g.Members.Add(UserByAccount(a).Id);
                Circles.Add(g);
                return g;
            }
        }

        /// <summary>Posts a subject in circle gid as account, with the given files of the poster's drive attached.</summary>
        public Subject AddSubject(long gid, string account, string title, string content, params long[] fileIds)
        {
            lock (Sync)
            {
                var u = UserByAccount(account);
                var g = Circles.Find(x => x.Gid == gid);
                Attachment a = null;
                if (u == null || g == null || (fileIds.Length > 0 && (a = NewAttachment(u, fileIds)) == null))
                    throw new ArgumentException("unknown account, circle or file");
                var s = NewSubject(g, u, title, content);
                s.Attach = a;
                if (a != null) a.Subject = s;
                return s;
            }
        }

        /// <summary>Sends a message as if fromAccount had used the send call, with files of the sender's drive attached.</summary>
        public Message SendMessage(string fromAccount, string toAccount, string body, params long[] fileIds)
        {
            lock (Sync)
            {
                User from = UserByAccount(fromAccount), to = UserByAccount(toAccount);
                var m = from == null || to == null ? null : NewMessage(from, to, body, fileIds);
                if (m == null) throw new ArgumentException("unknown account or file");
                return m;
            }
        }

        /// <summary>A friend request notice from fromAccount to toAccount.</summary>
        public Notice AddFriendNotice(string toAccount, string fromAccount, string message)
        {
            lock (Sync)
            {
                var n = new Notice { Id = NextId(), To = UserByAccount(toAccount), From = UserByAccount(fromAccount), Type = "friend", Message = message ?? "", Time = Now() };
                if (n.To == null || n.From == null) throw new ArgumentException("unknown account");
                Notices.Add(n);
                return n;
            }
        }

        public bool AreFriends(long a, long b)
        {
            lock (Sync) return friendPairs.Contains(Math.Min(a, b) + "_" + Math.Max(a, b));
        }
        #endregion

        #region common
        /// <summary>The user of the session token in `source` (null when missing, unknown, or user_id names someone else).</summary>
        private User SessionUser(Ctx c)
        {
            var u = UserByToken(c["source"]);
            if (u == null || (!string.IsNullOrEmpty(c["user_id"]) && c["user_id"] != u.Id.ToString())) return null;
            return u;
        }

        private string AuthErr()
        {
            return Err("Authentication failed: invalid source");
        }

        private static List<T> PageOf<T>(List<T> l, int start, int size)
        {
            if (start < 0) start = 0;
            if (size <= 0) size = 20;
            return start >= l.Count ? new List<T>() : l.GetRange(start, Math.Min(size, l.Count - start));
        }

        private static string Title50(string content)
        {
            content = content ?? "";
            return content.Length > 50 ? content.Substring(0, 50) : content;
        }

        private static bool HasText(string text, string q)
        {
            return (text ?? "").IndexOf(q ?? "", StringComparison.OrdinalIgnoreCase) >= 0;
        }

        private Attachment NewAttachment(User owner, IEnumerable<long> fileIds)
        {
            var a = new Attachment { Id = NextId().ToString(), Owner = owner };
            foreach (long id in fileIds)
            {
                var f = FileOf(owner, id);
                if (f == null || !FileAlive(owner, f)) return null;
                a.Files.Add(f);
            }
            attachments[a.Id] = a;
            return a;
        }

        private long AttachSize(Attachment a)
        {
            long n = 0;
            if (a != null) foreach (var f in a.Files) n += f.Bytes.LongLength;
            return n;
        }

        private Raw AffixList(Attachment a, User me)
        {
            var l = new List<string>();
            if (a != null)
                foreach (var f in a.Files)
                    l.Add(O("file_id", f.Id.ToString(), "file_name", f.Name, "size", f.Bytes.LongLength.ToString(), "file_size", f.Bytes.LongLength.ToString(),
                        "is_received", a.ReceivedBy.Contains(me.Id) ? "1" : "0", "pickcode", f.PickCode));
            return Arr(l);
        }

        private bool CanSee(Attachment a, User me)
        {
            if (a.Message != null) return a.Message.From == me || a.Message.To == me;
            var g = a.Subject == null ? null : Circles.Find(x => x.Gid == a.Subject.Gid);
            return a.Owner == me || (g != null && g.Members.Contains(me.Id));
        }

        /// <summary>Copies f into (aid, cid) of me's drive (the top of "my files" when that folder is not there).</summary>
        private SdFile CopyFile(User me, SdFile f, int aid, long cid)
        {
            if (!FolderAlive(me, aid, cid)) { aid = 1; cid = 0; }
            return AddFile(me, aid, cid, f.Name, (byte[])f.Bytes.Clone());
        }
        #endregion

        #region notes
        /// <summary>Adds a note of account as if it had been saved with note_edit.</summary>
        public Note AddNote(string account, string content)
        {
            lock (Sync)
            {
                var n = new Note { Nid = NextId(), UserId = UserByAccount(account).Id, Mark = "1", Content = content, CreateTime = Now() };
                n.UpdateTime = n.CreateTime;
                Notes.Add(n);
                return n;
            }
        }

        private string NoteApi(Ctx c)
        {
            var me = SessionUser(c);
            if (me == null) return AuthErr();
            string nid = c["nid"];
            switch (c["ac"])
            {
                case "note_edit":
                {
                    Note n;
                    if (string.IsNullOrEmpty(nid) || nid == "0")
                    {
                        n = new Note { Nid = NextId(), UserId = me.Id, CreateTime = Now() };
                        Notes.Add(n);
                    }
                    else if ((n = NoteOf(me, nid)) == null) return Err("便签不存在");
                    n.Content = c["content"] ?? "";
                    n.Mark = string.IsNullOrEmpty(c["mark"]) ? "1" : c["mark"];
                    n.UpdateTime = Now();
                    return Ok(M("nid", n.Nid.ToString()));
                }
                case "note_detail":
                {
                    var n = NoteOf(me, nid);
                    return n == null ? Err("便签不存在") : Ok(M("data", R(NoteJson(n))));
                }
                case "note_delete":
                {
                    var n = NoteOf(me, nid);
                    if (n == null) return Err("便签不存在");
                    Notes.Remove(n);
                    return Ok();
                }
                case "note_list":
                    return NotePageJson(me, nid, c["mark"], null);
                case "note_search":
                    return NotePageJson(me, nid, null, c["q"] ?? "");
            }
            return Err("unknown ac");
        }

        private Note NoteOf(User me, string nid)
        {
            return Notes.Find(n => n.UserId == me.Id && n.Nid.ToString() == nid);
        }

        private static string NoteJson(Note n)
        {
            return O("nid", n.Nid.ToString(), "create_time", n.UpdateTime.ToString(), "title", Title50(n.Content), "mark", n.Mark, "content", n.Content);
        }

        /// <summary>The user's notes, last changed first, starting after the note nid ("0" or empty: from the top).</summary>
        private string NotePageJson(User me, string nid, string mark, string q)
        {
            var l = Notes.FindAll(n => n.UserId == me.Id && (string.IsNullOrEmpty(mark) || mark == "0" || n.Mark == mark)
                && (q == null || HasText(n.Content, q)));
            l.Sort((a, b) => a.UpdateTime != b.UpdateTime ? b.UpdateTime.CompareTo(a.UpdateTime) : b.Nid.CompareTo(a.Nid));
            int start = string.IsNullOrEmpty(nid) || nid == "0" ? 0 : l.FindIndex(n => n.Nid.ToString() == nid) + 1;
            if (start == 0 && !string.IsNullOrEmpty(nid) && nid != "0") return Err("便签不存在");
            var items = new List<string>();
            foreach (var n in PageOf(l, start, NotePage)) items.Add(NoteJson(n));
            return Ok(M("data", Arr(items)));
        }
        #endregion

        #region circles
        private string CircleApi(Ctx c)
        {
            var me = SessionUser(c);
            if (me == null) return AuthErr();
            if (c["method"] == "loadCircles")
            {
                var l = new List<string>();
                foreach (var g in Circles)
                    if (g.Members.Contains(me.Id)) l.Add(CircleJson(g));
                return Ok(M("total", l.Count, "data", Arr(l)));
            }
            var circle = Circles.Find(x => x.Gid.ToString() == c["gid"]);
            if (circle == null || !circle.Members.Contains(me.Id)) return Err(NotMember);
            if (c["method"] == "loadSubjects")
            {
                string q = c["query_condition"];
                var l = Subjects.FindAll(s => s.Gid == circle.Gid && (string.IsNullOrEmpty(q) || HasText(s.Title, q) || HasText(s.Content, q)));
                bool byCreate = !string.IsNullOrEmpty(c["sort"]) && c["sort"] != "last_modify";
                l.Sort((a, b) => byCreate || a.UpdateTime == b.UpdateTime ? b.Tid.CompareTo(a.Tid) : b.UpdateTime.CompareTo(a.UpdateTime));
                var items = new List<string>();
                foreach (var s in PageOf(l, ToInt(c["start"]), ToInt(c["page_size"], 20))) items.Add(SubjectJson(s));
                return Ok(M("count", items.Count, "total", l.Count, "data", Arr(items)));
            }
            if (c["method"] == "addSubject")
            {
                if (string.IsNullOrEmpty(c["content"]) && string.IsNullOrEmpty(c["title"])) return Err("内容不能为空");
                var ids = Ids(c["file_id"]);
                Attachment a = null;
                if (ids.Count > 0 && (a = NewAttachment(me, ids)) == null) return Err("文件不存在");
                var s = NewSubject(circle, me, c["title"], c["content"]);
                s.Attach = a;
                if (a != null) a.Subject = s;
                return Ok(M("tid", s.Tid.ToString(), "attachment_id", a == null ? "" : a.Id));
            }
            var subject = Subjects.Find(s => s.Gid == circle.Gid && s.Tid.ToString() == c["tid"]);
            if (subject == null) return Err("主题不存在");
            switch (c["method"])
            {
                case "subjectContent":
                    if (c["html"] == "1")
                    {
                        byte[] b = Encoding.UTF8.GetBytes("<html><head><meta charset=\"utf-8\"/><title>" + System.Net.WebUtility.HtmlEncode(subject.Title)
                            + "</title></head><body>" + subject.Content + "</body></html>");
                        c.Response.ContentType = "text/html; charset=utf-8";
                        c.Response.ContentLength64 = b.Length;
                        c.Response.OutputStream.Write(b, 0, b.Length);
                        return null;
                    }
                    subject.Browse++;
                    circle.Browse++;
                    return Ok(M("title", subject.Title, "category", "", "creator_id", subject.Creator.Id.ToString(), "creator_name", subject.Creator.Name,
                        "create_time", subject.CreateTime.ToString(), "browse_count", subject.Browse.ToString(), "reply_count", subject.Replies.Count.ToString(),
                        "content", subject.Content, "content_url", ContentUrl(subject), "attachment_count", subject.Attach == null ? 0 : subject.Attach.Files.Count,
                        "attachment_size", AttachSize(subject.Attach), "attachment_id", subject.Attach == null ? "" : subject.Attach.Id));
                case "loadReplies":
                {
                    int size = ToInt(c["page_size"], 20);
                    if (size <= 0) size = 20;
                    var items = new List<string>();
                    foreach (var r in PageOf(subject.Replies, ToInt(c["start"]), size))
                        items.Add(O("Id", r.Id.ToString(), "id", r.Id.ToString(), "creator_id", r.Creator.Id.ToString(), "creator_name", r.Creator.Name,
                            "content", r.Content, "create_time", r.CreateTime.ToString(), "comments", R("[]"), "images", R("[]"), "AffixFileList", R("[]")));
                    return Ok(M("count", (subject.Replies.Count + size - 1) / size, "total", subject.Replies.Count, "replies", Arr(items)));
                }
                case "replySubject":
                {
                    if (string.IsNullOrEmpty(c["content"])) return Err("内容不能为空");
                    var r = new SubjectReply { Id = NextId(), Creator = me, Content = c["content"], CreateTime = Now() };
                    subject.Replies.Add(r);
                    subject.UpdateTime = r.CreateTime;
                    return Ok(M("reply_id", r.Id.ToString()));
                }
                case "loadFiles":
                    return Ok(M("data", AffixList(subject.Attach, me)));
            }
            return Err("unknown method");
        }

        private Subject NewSubject(Circle g, User u, string title, string content)
        {
            var s = new Subject { Tid = NextId(), Gid = g.Gid, Title = string.IsNullOrEmpty(title) ? Title50(content) : title, Content = content ?? "", Creator = u, CreateTime = Now() };
            s.UpdateTime = s.CreateTime;
            Subjects.Add(s);
            return s;
        }

        private string ContentUrl(Subject s)
        {
            return BaseUrl + "/circle/proapi/?html=1&gid=" + s.Gid + "&tid=" + s.Tid;
        }

        private string CircleJson(Circle g)
        {
            int count = 0, today = 0, files = 0;
            long size = 0, dayStart = Now() - Now() % 86400;
            foreach (var s in Subjects)
            {
                if (s.Gid != g.Gid) continue;
                count++;
                if (s.CreateTime >= dayStart) today++;
                if (s.Attach != null) { files += s.Attach.Files.Count; size += AttachSize(s.Attach); }
            }
            var names = new List<string>();
            foreach (long id in g.Members) names.Add(UserById(id).Name);
            return O("gid", g.Gid.ToString(), "name", g.Name, "file_share_count", files.ToString(), "file_share_size", size.ToString(),
                "subject_count", count.ToString(), "subject_count_today", today.ToString(), "browse_count", g.Browse.ToString(), "avatar", "",
                "members", string.Join(",", names), "create_time_s", "", "create_time", g.CreateTime.ToString());
        }

        private string SubjectJson(Subject s)
        {
            return O("tid", s.Tid.ToString(), "title", s.Title, "category", "", "is_top", "0", "has_pic", "0", "has_file", s.Attach == null ? "0" : "1",
                "creator_id", s.Creator.Id.ToString(), "creator_name", s.Creator.Name, "create_time", s.CreateTime.ToString(), "update_time", s.UpdateTime.ToString(),
                "browse_count", s.Browse.ToString(), "reply_count", s.Replies.Count.ToString(), "content_url", ContentUrl(s),
                "attachment_count", s.Attach == null ? 0 : s.Attach.Files.Count, "attachment_size", AttachSize(s.Attach),
                "attachment_id", s.Attach == null ? "" : s.Attach.Id, "images", R("[]"));
        }
        #endregion

        #region attachments (api.php: qsave, attach_list, attach_save)
        private string AttachApi(Ctx c)
        {
            var me = SessionUser(c);
            if (me == null) return AuthErr();
            if (c["ac"] == "qsave")
            {
                var circle = Circles.Find(x => x.Gid.ToString() == c["gid"]);
                if (circle == null || !circle.Members.Contains(me.Id)) return Err(NotMember);
                var subject = Subjects.Find(s => s.Gid == circle.Gid && s.Tid.ToString() == c["tid"]);
                if (subject == null) return Err("主题不存在");
                var ids = new List<string>((c["file_id"] ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries));
                var codes = (c["pickcodes"] ?? "").Split(',');
                if (ids.Count == 0) return Err("请选择文件");
                int aid = ToInt(c["aid"], 1);
                long cid = ToLong(c["cid"]);
                var items = new List<string>();
                for (int i = 0; i < ids.Count; i++)
                {
                    string id = ids[i].Trim(), code = i < codes.Length ? codes[i].Trim() : "";
                    var f = subject.Attach == null ? null : subject.Attach.Files.Find(x => x.Id.ToString() == id && (code == "" || x.PickCode == code));
                    if (f == null)
                        items.Add(O("state", false, "file_id", id, "file_name", "", "msg_code", "1", "msg", "文件不存在", "aid", "", "cid", "", "pick_code", code, "sha1", ""));
                    else if (subject.Creator == me)
                        items.Add(O("state", false, "file_id", id, "file_name", f.Name, "msg_code", "2", "msg", OwnFile, "aid", "", "cid", "", "pick_code", f.PickCode, "sha1", f.Sha1));
                    else
                    {
                        var n = CopyFile(me, f, aid, cid);
                        subject.Attach.ReceivedBy.Add(me.Id);
                        items.Add(O("state", true, "file_id", n.Id.ToString(), "file_name", n.Name, "msg_code", "0", "msg", "", "aid", n.Aid.ToString(),
                            "cid", n.Cid.ToString(), "pick_code", n.PickCode, "sha1", n.Sha1));
                    }
                }
                return Ok(M("data", Arr(items)));
            }
            Attachment a;
            if (!attachments.TryGetValue(c["attachment_id"] ?? "", out a) || !CanSee(a, me)) return Err("附件不存在");
            if (c["ac"] == "attach_list")
                return Ok(M("count", a.Files.Count, "total_file_size", AttachSize(a).ToString(), "data", AffixList(a, me)));
            if (c["ac"] == "attach_save")
            {
                if (a.Owner == me) return Err(OwnFile);
                foreach (var f in a.Files) CopyFile(me, f, 1, 0);
                a.ReceivedBy.Add(me.Id);
                return Ok();
            }
            return Err("unknown ac");
        }
        #endregion

        #region messages
        private string MsgApi(Ctx c)
        {
            var me = SessionUser(c);
            if (me == null) return AuthErr();
            switch (c["method"])
            {
                case "send":
                {
                    var to = UserById(ToLong(c["to_user_id"], -1)) ?? UserByAccount(c["to_user_name"]) ?? Users.Find(u => u.Name == c["to_user_name"]) ?? UserByAccount(c["mobile"]);
                    if (to == null) return Err("收信人不存在");
                    if (to == me) return Err("不能给自己发消息");
                    var ids = Ids(c["file_id"]);
                    if (string.IsNullOrEmpty(c["body"]) && ids.Count == 0) return Err("消息内容不能为空");
                    var m = NewMessage(me, to, c["body"], ids.ToArray());
                    return m == null ? Err("文件不存在") : Ok(M("msg_id", m.Id.ToString()));
                }
                case "topic":
                {
                    int unread = ToInt(c["unread"]);
                    var last = new Dictionary<long, Message>();
                    var count = new Dictionary<long, int>();
                    var unreadIn = new Dictionary<long, int>();
                    foreach (var m in Messages)
                    {
                        if (m.From != me && m.To != me) continue;
                        last[m.TopicId] = m;
                        count[m.TopicId] = (count.ContainsKey(m.TopicId) ? count[m.TopicId] : 0) + 1;
                        unreadIn[m.TopicId] = (unreadIn.ContainsKey(m.TopicId) ? unreadIn[m.TopicId] : 0) + (m.To == me && !m.Read ? 1 : 0);
                    }
                    var l = new List<Message>();
                    foreach (var m in last.Values)
                        if (unread == 0 || (unread > 0) == (unreadIn[m.TopicId] > 0)) l.Add(m);
                    l.Sort((a, b) => b.Id.CompareTo(a.Id));
                    int limit = ToInt(c["limit"], 15);
                    if (limit <= 0) limit = 15;
                    var items = new List<string>();
                    foreach (var m in PageOf(l, ToInt(c["start"]), limit))
                    {
                        var other = m.From == me ? m.To : m.From;
                        items.Add(O("msg_id", m.Id.ToString(), "topic_id", m.TopicId.ToString(), "replies", count[m.TopicId], "user_name", other.Name,
                            "user_face", other.Face, "box_type", m.To == me ? "inbox" : "outbox", "sign", "", "stime", m.Time.ToString(), "user_id", other.Id.ToString(),
                            "subject", "", "body", m.Body, "create_time", m.Time.ToString(), "new_msg", unreadIn[m.TopicId] > 0));
                    }
                    return Ok(M("count", l.Count, "limit", limit, "data", Arr(items)));
                }
                case "content":
                {
                    long topic = ToLong(c["topic_id"], -1);
                    if (topic < 0)
                    {
                        var byId = Messages.Find(m => m.Id.ToString() == c["msg_id"]);
                        if (byId != null) topic = byId.TopicId;
                    }
                    var l = Messages.FindAll(m => m.TopicId == topic && (m.From == me || m.To == me));
                    if (l.Count == 0) return Err("消息不存在");
                    var items = new List<string>();
                    foreach (var m in l)
                    {
                        var a = m.Attach;
                        items.Add(O("msg_id", m.Id.ToString(), "topic_id", m.TopicId.ToString(), "from_user_id", m.From.Id.ToString(), "from_user_name", m.From.Name,
                            "to_user_id", m.To.Id.ToString(), "to_user_name", m.To.Name, "from_user_face", m.From.Face, "attachment_id", a == null ? "" : a.Id,
                            "attachment_count", (a == null ? 0 : a.Files.Count).ToString(), "attachment_size", AttachSize(a).ToString(), "images", R("[]"), "pics", R("[]"),
                            "AffixFileList", AffixList(a, me), "subject", "", "body", m.Body, "create_time", m.Time.ToString(), "new_msg", m.To == me && !m.Read));
                        if (m.To == me) m.Read = true;
                    }
                    return Ok(M("count", items.Count, "limit", items.Count, "data", Arr(items)));
                }
                case "unread":
                    if (c["cate"] == "notice") return Ok(M("count", Notices.FindAll(n => n.To == me && n.ReadTime == 0).Count));
                    if (c["cate"] == "inbox") return Ok(M("count", Messages.FindAll(m => m.To == me && !m.Read).Count));
                    return Err("unknown cate");
                case "notice":
                {
                    int unread = ToInt(c["unread"]);
                    var l = Notices.FindAll(n => n.To == me && (unread == 0 || (unread > 0) == (n.ReadTime == 0)));
                    l.Sort((a, b) => b.Id.CompareTo(a.Id));
                    var items = new List<string>();
                    foreach (var n in PageOf(l, ToInt(c["start"]), 20)) items.Add(NoticeJson(n, false));
                    return Ok(M("count", l.Count, "limit", 20, "data", Arr(items)));
                }
                case "notice_content":
                {
                    var n = Notices.Find(x => x.To == me && x.Id.ToString() == c["notice_id"]);
                    if (n == null) return Err("通知不存在");
                    if (n.ReadTime == 0) n.ReadTime = Now();
                    return Ok(M("content", R(NoticeJson(n, true))));
                }
                case "deal":
                {
                    var n = Notices.Find(x => x.To == me && x.Id.ToString() == c["notice_id"]);
                    if (n == null) return Err("通知不存在");
                    if (n.DealResult != "0") return Err("该通知已处理");
                    bool accept = ToInt(c["result"]) == 0;
                    n.DealResult = accept ? "1" : "2";
                    n.DealTime = Now();
                    if (n.ReadTime == 0) n.ReadTime = n.DealTime;
                    if (accept && n.Type == "friend" && n.From != null)
                        friendPairs.Add(Math.Min(me.Id, n.From.Id) + "_" + Math.Max(me.Id, n.From.Id));
                    return Ok();
                }
            }
            return Err("unknown method");
        }

        /// <summary>A new message in the topic of the two users; null when a file id is not one of from's live files.</summary>
        private Message NewMessage(User from, User to, string body, params long[] fileIds)
        {
            Attachment a = null;
            if (fileIds.Length > 0 && (a = NewAttachment(from, fileIds)) == null) return null;
            string key = Math.Min(from.Id, to.Id) + "_" + Math.Max(from.Id, to.Id);
            long topic;
            if (!topics.TryGetValue(key, out topic)) topics[key] = topic = NextId();
            var m = new Message { Id = NextId(), TopicId = topic, From = from, To = to, Body = body ?? "", Time = Now(), Attach = a };
            if (a != null) a.Message = m;
            Messages.Add(m);
            return m;
        }

        /// <summary>The SysMsgInfo wire object; withObjectBody gives a friend notice's body as {user_id,user_name,message}.</summary>
        private static string NoticeJson(Notice n, bool withObjectBody)
        {
            bool friend = n.Type == "friend" && n.From != null;
            object body = friend && withObjectBody ? (object)R(O("user_id", n.From.Id.ToString(), "user_name", n.From.Name, "message", n.Message))
                : friend ? n.From.Name + " 加您为好友\r\n" + n.Message : n.Message;
            return O("notice_id", n.Id.ToString(), "send_time", n.Time.ToString(), "type", n.Type, "deal_result", n.DealResult,
                "deal_time", n.DealTime == 0 ? "" : n.DealTime.ToString(), "priority", "0", "read_time", n.ReadTime == 0 ? "" : n.ReadTime.ToString(),
                "is_read", n.ReadTime == 0 ? "0" : "1", "subject", friend ? "好友请求" : "", "title", friend ? "好友请求" : "", "body", body, "new_msg", n.ReadTime == 0);
        }
        #endregion

        #region feedback
        private string FeedbackApi(Ctx c)
        {
            if (string.IsNullOrEmpty(c["messages"])) return Err("留言内容不能为空");
            Feedbacks.Add(new Feedback { Email = c["email"] ?? "", Mobile = c["mobile"] ?? "", Appliction = c["appliction"] ?? "", Title = c["titile"] ?? "",
                Messages = c["messages"], Type = c["type"] ?? "" });
            return Ok();
        }
        #endregion
    }
}
