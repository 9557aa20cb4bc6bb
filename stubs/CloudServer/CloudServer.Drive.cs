// Stand-in for the cloud-drive service's account and drive API (not the real service): CommonUrl
// ("/wp"), the friend list ("/my/proapi"), the upload endpoint ("/upload") and byte downloads ("/dl").
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace CloudServer
{
    /// <summary>A file sent to a mobile number (sms_share).</summary>
    public class MobileShare
    {
        public long Id;
        public string Code;
        public User From;
        public string Mobile;
        public SdFile File;
    }

    public partial class CloudServer
    {
        private const long SpaceTotal = 10L * 1024 * 1024 * 1024;
        private readonly List<MobileShare> mobileShares = new List<MobileShare>();

        private void RegisterDrive()
        {
            prefixes["/wp"] = Wp;
            prefixes["/my/proapi"] = Friends;
            prefixes["/upload"] = Upload;
            prefixes["/dl"] = Download;
            RegisterBox();
        }

        private string Wp(Ctx c)
        {
            switch (c.Path)
            {
                case "/login": return Login(c);
                case "/register": return Register(c);
                case "/getvalicode": return ValiCode(c);
            }
            User u = UserByToken(c["source"]);
            if (u == null) return Err("Authentication failed: invalid source");
            switch (c.Path)
            {
                case "/user": return Ok(M("data", R(O("user_id", u.Id.ToString(), "user_name", u.Name, "email", u.Email, "mobile", u.Mobile, "face", u.Face))));
                case "/user/space":
                case "/user/takespc": return Ok(M("data", R(SpaceJson(u))));
                case "/user/question": return Ok(M("data", R(O("key", u.QuestionKey, "question", u.Question))));
                case "/user/update_passwd": return UpdatePassword(c, u);
                case "/user/update_nick":
                    if (string.IsNullOrEmpty(c["nick_name"])) return Err("nick_name is empty");
                    u.Name = c["nick_name"];
                    return Ok();
                case "/user/update_face":
                    u.Face = c["face_m"] ?? c["face_l"] ?? c["face_s"] ?? "";
                    return Ok(M("data", R(O("face_l", c["face_l"], "face_m", c["face_m"], "face_s", c["face_s"]))));
                case "/weibo": return Ok();
                case "/weibo/update": return string.IsNullOrEmpty(c["weibo"]) ? Err("weibo is empty") : Ok();
                case "/sms_share": return SmsShare(c, u);
                case "/files": return FileList(c, u);
                case "/files/update": return FileUpdate(c, u);
                case "/files/move": return FileMove(c, u);
                case "/files/destroy": return Destroy(u, c["ids"], null);
                case "/files/share": return FileShare(c, u);
                case "/files/renew": return FileRenew(c, u);
                case "/files/search": return FileSearch(c, u);
                case "/files/download": return FileDownload(c, u);
                case "/folder": return FolderList(u);
                case "/folder/update": return FolderUpdate(c, u);
                case "/folder/move": return FolderMove(c, u);
                case "/folder/share": return FolderShare(c, u);
                case "/folder/destroy": return Destroy(u, null, c["cids"]);
                case "/folder/search": return FolderSearch(c, u);
                case "/comb/destroy": return Destroy(u, c["file_ids"] ?? c["ids"], c["cids"]);
                case "/rb": return RecycleBin(c, u);
                case "/rb/revert": return Revert(c, u);
                case "/rb/del": return Purge(c, u);
            }
            return Err("unknown api " + c.Path);
        }

        #region account
        private string Login(Ctx c)
        {
            string account = c["account"];
            User u = UserByAccount(account);
            string sign = c["sign"] ?? "";
            bool ok = false;
            if (u != null)
                foreach (var sha in new[] { u.PasswordSha1.ToLowerInvariant(), u.PasswordSha1.ToUpperInvariant() })
                    if (string.Equals(Md5Hex(account + sha + c["_time"] + PrivateKey), sign, StringComparison.OrdinalIgnoreCase)) ok = true;
            if (!ok) return Err("账号或密码错误");
            if (u.Token == null) u.Token = NewToken();
            var up = new StringBuilder();
            foreach (int a in Areas)
                up.Append(J(a.ToString())).Append(':').Append(O("aid", a.ToString(), "upload_url", BaseUrl + "/upload",
                    "upload_size_limit", 1073741824L, "upload_num_limit", 100L, "upload_type_limit", "*")).Append(',');
            string upload = "{" + up + M("upload_share_time", "0", "upload_list_limit", "100", "upload_onoff", 1L, "upload_onoff_tip", "",
                "upload_rsa", "", "upload_url", BaseUrl + "/upload", "normal_upload_url", BaseUrl + "/upload", "upload_dir_limit", "1000") + "}";
            // sapce stays the last member: the client's regex on the raw text expects it there.
            return O("state", true, "error", "", "email", u.Email, "user_id", u.Id.ToString(), "user_name", u.Name, "face", u.Face,
                "resource", u.Token, "is_vip", 0, "mobile", u.Mobile, "space_take", UsedBytes(u), "invite_url", "", "box_token", u.BoxToken,
                "upload", R(upload), "msg_url", BaseUrl + "/msg/proapi", "note_url", BaseUrl + "/note", "friends_url", BaseUrl + "/my/proapi/",
                "attachment_list_url", BaseUrl + "/api/msg/api.php?ac=attach_list", "attachment_save_url", BaseUrl + "/api/msg/api.php?ac=attach_save",
                "user_question", u.Question, "user_question_key", u.QuestionKey, "sapce", R(SpaceJson(u)));
        }

        private string Register(Ctx c)
        {
            string account = c["account"], code;
            if (string.IsNullOrEmpty(account) || string.IsNullOrEmpty(c["passwd"])) return Err("account or password is empty");
            if (UserByAccount(account) != null) return Err("账号已存在");
            if (valiCodes.TryGetValue(account, out code) && code != c["code"]) return Err("验证码错误");
            AddUser(account, "").PasswordSha1 = c["passwd"].ToLowerInvariant();
            return Ok();
        }

        /// <summary>POST {mobile, email} issues a code for that number/address; GET with a session issues one for the user's e-mail.</summary>
        private string ValiCode(Ctx c)
        {
            string key;
            if (!string.IsNullOrEmpty(c["source"]))
            {
                User u = UserByToken(c["source"]);
                if (u == null) return Err("Authentication failed: invalid source");
                key = string.IsNullOrEmpty(u.Email) ? u.Account : u.Email;
            }
            else key = !string.IsNullOrEmpty(c["mobile"]) ? c["mobile"] : c["email"];
            if (string.IsNullOrEmpty(key)) return Err("mobile or email is empty");
            valiCodes[key] = random.Next(100000, 1000000).ToString();
            return Ok();
        }

        private string UpdatePassword(Ctx c, User u)
        {
            if (!string.Equals(c["old_passwd"], u.PasswordSha1, StringComparison.OrdinalIgnoreCase)) return Err("原密码错误");
            if (!string.IsNullOrEmpty(u.Answer) && (c["question"] != u.QuestionKey || c["answer"] != u.Answer)) return Err("安全问题答案错误");
            if (string.IsNullOrEmpty(c["passwd"])) return Err("passwd is empty");
            u.PasswordSha1 = Sha1Hex(c["passwd"]);
            return Ok();
        }

        private long UsedBytes(User u)
        {
            return u.Files.Sum(f => f.Bytes.LongLength);
        }

        private string SpaceJson(User u)
        {
            long used = UsedBytes(u);
            return O("size_total_extend", 0L, "size_used", SizeText(used), "size_total_vip", 0L, "size_total_base", SpaceTotal,
                "size_total", SizeText(SpaceTotal), "size_remain", SizeText(SpaceTotal - used),
                "size_used_percent", (used * 100.0 / SpaceTotal).ToString("0.##", System.Globalization.CultureInfo.InvariantCulture),
                "byte_size_total", SpaceTotal, "byte_size_used", used, "byte_size_total_vip", 0L);
        }

        private static string SizeText(long b)
        {
            var ci = System.Globalization.CultureInfo.InvariantCulture;
            if (b >= 1L << 30) return (b / (double)(1L << 30)).ToString("0.##", ci) + "GB";
            return (b / (double)(1L << 20)).ToString("0.##", ci) + "MB";
        }

        private string Friends(Ctx c)
        {
            User u = UserByToken(c["source"]);
            if (u == null) return Err("Authentication failed: invalid source");
            if ((c["method"] ?? "friends") != "friends") return Err("unknown method");
            string key = c["match_key"];
            var list = new List<string>();
            foreach (var f in Users)
            {
                if (f == u) continue;
                if (!string.IsNullOrEmpty(key) && !new[] { f.Account, f.Name, f.Email, f.Mobile }.Any(s => s != null && s.IndexOf(key, StringComparison.OrdinalIgnoreCase) >= 0)) continue;
                list.Add(O("user_id", f.Id.ToString(), "user_name", f.Name, "remark", "", "online", f.Token != null ? "1" : "0", "mobile", f.Mobile,
                    "email", f.Email, "face_s", f.Face, "face_m", f.Face, "gender", "", "age", "", "location", "", "sign", "", "group_id", "0", "group_name", ""));
            }
            return Ok(M("count", list.Count, "stime", Now(), "data", Arr(list)));
        }
        #endregion

        #region sms / e-mail share
        private string SmsShare(Ctx c, User u)
        {
            string ac = c["ac"];
            if (ac == "SHARE" || ac == "EMAIL")
            {
                SdFile f = FileOf(u, ToLong(c["file_id"]));
                if (f == null || !FileAlive(u, f)) return Err("文件不存在");
                if (ac == "EMAIL") return string.IsNullOrEmpty(c["email"]) ? Err("email is empty") : Ok();
                if (string.IsNullOrEmpty(c["mobile"])) return Err("mobile is empty");
                var s = new MobileShare { Id = NextId(), Code = NewPickCode(), From = u, Mobile = c["mobile"], File = f };
                mobileShares.Add(s);
                return Ok(M("data", s.Code));
            }
            var mine = mobileShares.Where(s => s.From.Files.Contains(s.File) && (s.Mobile == u.Mobile || s.Mobile == u.Account)).ToList();
            if (ac == "LIST")
            {
                var list = mine.Select(s => FileJson(s.File).TrimEnd('}') + "," + M("from_mobile", s.From.Mobile, "mobile", s.Mobile, "share_id", s.Id.ToString(), "code", s.Code) + "}");
                // The service sends "data":"" when nothing was shared to the account.
                return Ok(M("data", mine.Count == 0 ? (object)"" : Arr(list)));
            }
            MobileShare share = mine.Find(s => s.Code == c["code"]);
            if (ac == "SAVE")
            {
                if (share == null) return Err("分享不存在");
                SdFile copy = AddFile(u, 1, 0, share.File.Name, share.File.Bytes);
                copy.Description = share.File.Description;
                return Ok(M("data", Arr(new[] { FileJson(copy) }), "count", 1, "cid", "0", "pick_code", share.Code));
            }
            if (ac == "DELETE")
            {
                share = share ?? mobileShares.Find(s => s.From == u && s.Code == c["code"]);
                if (share == null) return Err("分享不存在");
                mobileShares.Remove(share);
                return Ok(M("data", share.Code, "count", mobileShares.Count(s => s.Mobile == u.Mobile || s.Mobile == u.Account)));
            }
            return Err("unknown ac");
        }
        #endregion

        #region files
        /// <summary>Area (default 1) and folder of a request; null when the folder is missing or in the bin.</summary>
        private string Place(Ctx c, User u, string aidName, string cidName, out int aid, out long cid)
        {
            aid = ToInt(c[aidName], 1);
            cid = ToLong(c[cidName]);
            return FolderAlive(u, aid, cid) ? null : Err("目录不存在");
        }

        private string FileList(Ctx c, User u)
        {
            int aid; long cid;
            string err = Place(c, u, "aid", "cid", out aid, out cid);
            if (err != null) return err;
            var items = new List<string>();
            if (c["show_dir"] == "1")
            {
                if (aid == 1 && cid == 0)
                    foreach (int a in Areas) if (a != 1) items.Add(FolderCategory(u, a, null));
                foreach (var f in u.Folders.Where(f => !f.Deleted && f.Aid == aid && f.Pid == cid)) items.Add(FolderCategory(u, aid, f));
            }
            foreach (var f in u.Files.Where(f => !f.Deleted && f.Aid == aid && f.Cid == cid))
                items.Add(O("area_id", f.Aid.ToString(), "category_id", f.Cid.ToString(), "file_id", f.Id.ToString(), "file_name", f.Name,
                    "file_size", f.Bytes.LongLength.ToString(), "file_status", "1", "file_description", f.Description,
                    "has_desc", string.IsNullOrEmpty(f.Description) ? "0" : "1", "is_share", f.Shared ? "1" : "0", "ico", Ext(f.Name),
                    "parent_id", f.Cid.ToString(), "pick_code", f.PickCode, "ptime", f.Time.ToString(), "real_user_ptime", f.Time.ToString(),
                    "user_ptime", f.Time.ToString(), "sha1", f.Sha1, "type", 1, "user_id", u.Id.ToString()));
            int offset = Math.Max(0, ToInt(c["offset"])), limit = ToInt(c["limit"]);
            var page = items.Skip(offset).Take(limit > 0 ? limit : int.MaxValue);
            var path = new List<string>();
            for (long id = cid; id != 0; )
            {
                var f = FolderOf(u, id);
                path.Insert(0, FolderItem(f.Aid, f.Id, f.Pid, f.Name, f.Shared));
                id = f.Pid;
            }
            path.Insert(0, FolderItem(aid, 0, 0, AreaName(aid), false));
            return Ok(M("aid", aid.ToString(), "cid", cid.ToString(), "data_source", "", "count", items.Count, "offset", offset,
                "page_size", limit, "data", Arr(page), "path", Arr(path), "is_asc", 1, "order", "user_ptime"));
        }

        /// <summary>CategoryInfo of a folder; f null = the top folder of area aid.</summary>
        private string FolderCategory(User u, int aid, SdFolder f)
        {
            long id = f == null ? 0 : f.Id;
            int count = u.Folders.Count(x => !x.Deleted && x.Aid == aid && x.Pid == id) + u.Files.Count(x => !x.Deleted && x.Aid == aid && x.Cid == id);
            return O("area_id", aid.ToString(), "category_id", id.ToString(), "category_name", f == null ? AreaName(aid) : f.Name,
                "category_desc", "", "category_cover", "", "category_file_count", count.ToString(), "category_order", "0",
                "can_delete", f == null ? 0 : 1, "has_pass", "0", "is_share", f != null && f.Shared ? "1" : "0",
                "parent_id", f == null ? "0" : f.Pid.ToString(), "pick_code", f == null ? "" : f.PickCode,
                "ptime", f == null ? "0" : f.Time.ToString(), "utime", f == null ? "0" : f.Time.ToString(), "type", 0, "user_id", u.Id.ToString());
        }

        /// <summary>FloderInfo wire object.</summary>
        private static string FolderItem(int aid, long cid, long pid, string name, bool shared)
        {
            return O("cid", cid.ToString(), "aid", aid.ToString(), "pid", pid.ToString(), "name", name, "FloderShare", shared);
        }

        /// <summary>Item of the lists the client rewrites (move/destroy/revert): flat, the id also under "cid".</summary>
        private static string ItemJson(long id, string name)
        {
            return O("cid", id.ToString(), "Id", id.ToString(), "Name", name);
        }

        private List<SdFile> LiveFiles(User u, string ids)
        {
            return Ids(ids).Select(id => FileOf(u, id)).Where(f => f != null && FileAlive(u, f)).ToList();
        }

        private string FileUpdate(Ctx c, User u)
        {
            var f = LiveFiles(u, c["file_id"]).FirstOrDefault();
            if (f == null) return Err("文件不存在");
            if (!string.IsNullOrEmpty(c["file_name"])) f.Name = c["file_name"];
            if (c["file_desc"] != null) f.Description = c["file_desc"];
            return Ok(M("data", R(FileJson(f))));
        }

        private string FileMove(Ctx c, User u)
        {
            var files = LiveFiles(u, c["ids"]);
            if (files.Count == 0) return Err("文件不存在");
            int aid; long cid;
            string err = Place(c, u, "to_aid", "to_cid", out aid, out cid);
            if (err != null) return err;
            var items = new List<string>();
            foreach (var f in files)
            {
                if (c["cp"] == "1")
                {
                    var copy = AddFile(u, aid, cid, f.Name, f.Bytes);
                    copy.Description = f.Description;
                    items.Add(ItemJson(copy.Id, copy.Name));
                }
                else
                {
                    f.Aid = aid;
                    f.Cid = cid;
                    items.Add(ItemJson(f.Id, f.Name));
                }
            }
            return Ok(M("data", Arr(items)));
        }

        private string FileShare(Ctx c, User u)
        {
            var files = LiveFiles(u, c["ids"]);
            if (files.Count == 0) return Err("文件不存在");
            foreach (var f in files) f.Shared = true;
            return Ok(M("data", Arr(files.Select(f => O("file_id", f.Id.ToString(), "pick_code", f.PickCode)))));
        }

        /// <summary>Renew = a copy of each file in the same place under the same name.</summary>
        private string FileRenew(Ctx c, User u)
        {
            var files = LiveFiles(u, c["ids"]);
            if (files.Count == 0) return Err("文件不存在");
            var copies = new List<string>();
            foreach (var f in files)
            {
                var copy = AddFile(u, f.Aid, f.Cid, f.Name, f.Bytes);
                copy.Description = f.Description;
                copies.Add(FileJson(copy));
            }
            return Ok(M("data", Arr(copies)));
        }

        private string FileSearch(Ctx c, User u)
        {
            string key = c["search_value"] ?? "";
            var found = u.Files.Where(f => FileAlive(u, f) && f.Name.IndexOf(key, StringComparison.OrdinalIgnoreCase) >= 0).ToList();
            int offset = Math.Max(0, ToInt(c["offset"])), limit = ToInt(c["limit"]);
            return Ok(M("count", found.Count, "data", Arr(found.Skip(offset).Take(limit > 0 ? limit : int.MaxValue).Select(FileJson))));
        }

        private string FileDownload(Ctx c, User u)
        {
            var f = LiveFiles(u, c["file_id"]).FirstOrDefault();
            if (f == null) return Err("文件不存在");
            return Ok(M("url", DownloadUrl(f), "file_name", f.Name, "file_size", f.Bytes.LongLength));
        }
        #endregion

        #region folders
        /// <summary>data keyed as the client's rewrite expects: "aid_0" for an area top (not area 1, the root itself), the folder id otherwise.</summary>
        private string FolderList(User u)
        {
            var items = Areas.Where(a => a != 1).Select(a => J(a + "_0") + ":" + FolderItem(a, 0, 0, AreaName(a), false)).ToList();
            foreach (var f in u.Folders.Where(f => FolderAlive(u, f.Aid, f.Id))) items.Add(J(f.Id.ToString()) + ":" + FolderItem(f.Aid, f.Id, f.Pid, f.Name, f.Shared));
            return Ok(M("data", R("{" + string.Join(",", items) + "}")));
        }

        private SdFolder LiveFolder(User u, string cid)
        {
            var f = FolderOf(u, ToLong(cid));
            return f != null && FolderAlive(u, f.Aid, f.Id) ? f : null;
        }

        private string FolderUpdate(Ctx c, User u)
        {
            string name = c["name"];
            SdFolder f;
            if (string.IsNullOrEmpty(c["cid"]))
            {
                int aid; long pid;
                string err = Place(c, u, "aid", "pid", out aid, out pid);
                if (err != null) return err;
                Func<string, bool> taken = n => u.Folders.Any(x => !x.Deleted && x.Aid == aid && x.Pid == pid && x.Name == n);
                if (string.IsNullOrEmpty(name))
                {
                    name = "新建文件夹";
                    for (int i = 1; taken(name); i++) name = "新建文件夹(" + i + ")";
                }
                else if (taken(name)) return Err("文件夹已存在");
                f = AddFolder(u, aid, pid, name);
            }
            else
            {
                f = LiveFolder(u, c["cid"]);
                if (f == null) return Err("目录不存在");
                if (string.IsNullOrEmpty(name)) return Err("name is empty");
                f.Name = name;
            }
            return Ok(M("data", R(FolderCategory(u, f.Aid, f))));
        }

        private string FolderMove(Ctx c, User u)
        {
            var f = LiveFolder(u, c["cid"]);
            if (f == null) return Err("目录不存在");
            int aid = ToInt(c["to_aid"], f.Aid);
            long cid = ToLong(c["to_cid"]);
            if (!FolderAlive(u, aid, cid)) return Err("目标目录不存在");
            for (long id = cid; id != 0; id = FolderOf(u, id).Pid)
                if (id == f.Id) return Err("不能移动到自身的子目录");
            f.Pid = cid;
            SetArea(u, f, aid);
            return Ok(M("data", Arr(new[] { ItemJson(f.Id, f.Name) })));
        }

        private void SetArea(User u, SdFolder f, int aid)
        {
            f.Aid = aid;
            foreach (var x in u.Files.Where(x => x.Cid == f.Id)) x.Aid = aid;
            foreach (var x in u.Folders.Where(x => x.Pid == f.Id).ToList()) SetArea(u, x, aid);
        }

        private string FolderShare(Ctx c, User u)
        {
            var f = LiveFolder(u, c["cid"]);
            if (f == null) return Err("目录不存在");
            f.Shared = true;
            return Ok(M("data", R(O("pick_code", f.PickCode, "cid", f.Id.ToString(), "state", true, "error", "", "error_code", 0, "request", ""))));
        }

        /// <summary>Finds folder cname under (aid, cid); otherwise receives the shared folder whose pick code is cname
        /// (a copy into the user's area 1 top). bingo_cid is the folder found.</summary>
        private string FolderSearch(Ctx c, User u)
        {
            int aid; long cid;
            string err = Place(c, u, "aid", "cid", out aid, out cid);
            if (err != null) return err;
            string cname = c["cname"];
            var f = u.Folders.FirstOrDefault(x => !x.Deleted && x.Aid == aid && x.Pid == cid && x.Name == cname);
            if (f == null)
                foreach (var o in Users)
                {
                    var s = o.Folders.FirstOrDefault(x => x.Shared && x.PickCode == cname && FolderAlive(o, x.Aid, x.Id));
                    if (s != null) { f = CopyFolder(o, s, u, 1, 0); break; }
                }
            if (f == null) return "{\"state\":false,\"error\":\"未找到\",\"data\":{\"bingo_cid\":\"\"}}";
            return Ok(M("data", R(O("bingo_cid", f.Id.ToString()))));
        }

        private SdFolder CopyFolder(User from, SdFolder f, User to, int aid, long pid)
        {
            var copy = AddFolder(to, aid, pid, f.Name);
            foreach (var x in from.Files.Where(x => !x.Deleted && x.Cid == f.Id).ToList())
                AddFile(to, aid, copy.Id, x.Name, x.Bytes).Description = x.Description;
            foreach (var x in from.Folders.Where(x => !x.Deleted && x.Pid == f.Id).ToList()) CopyFolder(from, x, to, aid, copy.Id);
            return copy;
        }
        #endregion

        #region recycle bin
        /// <summary>Moves files (ids) and folders (cids) into the recycle bin.</summary>
        private string Destroy(User u, string ids, string cids)
        {
            var items = new List<string>();
            foreach (var f in LiveFiles(u, ids)) { f.Deleted = true; items.Add(ItemJson(f.Id, f.Name)); }
            foreach (var id in Ids(cids))
            {
                var f = FolderOf(u, id);
                if (f == null || !FolderAlive(u, f.Aid, f.Id)) continue;
                f.Deleted = true;
                items.Add(ItemJson(f.Id, f.Name));
            }
            if (items.Count == 0) return Err("文件不存在");
            return Ok(M("data", Arr(items)));
        }

        private string RecycleBin(Ctx c, User u)
        {
            var items = u.Folders.Where(f => f.Deleted).Select(f => O("file_id", f.Id.ToString(), "file_size", 0L, "file_name", f.Name,
                "real_user_ptime", f.Time.ToString(), "category_id", f.Pid.ToString(), "area_id", f.Aid.ToString(), "pick_code", f.PickCode,
                "is_share", f.Shared ? "1" : "0", "ico", "", "type", 0)).ToList();
            items.AddRange(u.Files.Where(f => f.Deleted).Select(f => FileJson(f).TrimEnd('}') + ",\"type\":1}"));
            int offset = Math.Max(0, ToInt(c["offset"])), limit = ToInt(c["limit"]);
            return Ok(M("count", items.Count, "rb_pass", "", "offset", offset,
                "data", Arr(items.Skip(offset).Take(limit > 0 ? limit : int.MaxValue))));
        }

        /// <summary>Takes the items tid (comma list) out of the bin; one whose folder is gone goes to its area top.</summary>
        private string Revert(Ctx c, User u)
        {
            var items = new List<string>();
            foreach (var id in Ids(c["tid"]))
            {
                var file = FileOf(u, id);
                var folder = FolderOf(u, id);
                if (file != null && file.Deleted)
                {
                    file.Deleted = false;
                    if (!FolderAlive(u, file.Aid, file.Cid)) file.Cid = 0;
                    items.Add(ItemJson(file.Id, file.Name));
                }
                else if (folder != null && folder.Deleted)
                {
                    folder.Deleted = false;
                    if (!FolderAlive(u, folder.Aid, folder.Pid)) folder.Pid = 0;
                    items.Add(ItemJson(folder.Id, folder.Name));
                }
            }
            if (items.Count == 0) return Err("回收站中没有该文件");
            return Ok(M("data", Arr(items)));
        }

        /// <summary>Deletes the bin items tid (comma list) for good; an empty tid empties the bin.</summary>
        private string Purge(Ctx c, User u)
        {
            var ids = Ids(c["tid"]);
            bool all = ids.Count == 0;
            int n = u.Files.RemoveAll(f => f.Deleted && (all || ids.Contains(f.Id)));
            foreach (var f in u.Folders.Where(f => f.Deleted && (all || ids.Contains(f.Id))).ToList()) n += RemoveTree(u, f);
            return Ok(M("count", n));
        }

        private int RemoveTree(User u, SdFolder f)
        {
            int n = 1 + u.Files.RemoveAll(x => x.Cid == f.Id && x.Aid == f.Aid);
            u.Folders.Remove(f);
            foreach (var x in u.Folders.Where(x => x.Pid == f.Id).ToList()) n += RemoveTree(u, x);
            return n;
        }
        #endregion

        #region upload / download
        /// <summary>The client's multipart POST (leading CRLF, "name=..;" fields): cookie, aid, cid, Filedata.</summary>
        private string Upload(Ctx c)
        {
            var fields = new Dictionary<string, string>();
            string fileName = null;
            byte[] data = null;
            var m = Regex.Match(c.Request.ContentType ?? "", "boundary=\"?([^\";]+)");
            if (m.Success)
            {
                byte[] body = c.Body, delim = Encoding.ASCII.GetBytes("--" + m.Groups[1].Value), sep = { 13, 10, 13, 10 };
                var at = new List<int>();
                for (int i = IndexOf(body, delim, 0); i >= 0; i = IndexOf(body, delim, i + delim.Length)) at.Add(i);
                for (int k = 0; k < at.Count; k++)
                {
                    int start = at[k] + delim.Length, end = k + 1 < at.Count ? at[k + 1] : body.Length;
                    if (end - start >= 2 && body[start] == '-' && body[start + 1] == '-') break;
                    int nl = IndexOf(body, new byte[] { 13, 10 }, start);
                    if (nl < 0 || nl >= end) continue;
                    start = nl + 2;
                    if (end - start >= 2 && body[end - 2] == 13 && body[end - 1] == 10) end -= 2;
                    int h = IndexOf(body, sep, start);
                    if (h < 0 || h + 4 > end) continue;
                    string head = Encoding.UTF8.GetString(body, start, h - start);
                    var name = Regex.Match(head, "(?:^|[;\\s])name=\"([^\"]*)\"");
                    var file = Regex.Match(head, "filename=\"([^\"]*)\"");
                    if (!name.Success) continue;
                    var part = new byte[end - h - 4];
                    Array.Copy(body, h + 4, part, 0, part.Length);
                    if (file.Success) { fileName = file.Groups[1].Value; data = part; }
                    else fields[name.Groups[1].Value] = Encoding.UTF8.GetString(part);
                }
            }
            string v;
            User u = UserByToken(fields.TryGetValue("cookie", out v) ? v : c["cookie"]);
            if (u == null) return Err("Authentication failed: invalid cookie");
            int aid = ToInt(fields.TryGetValue("aid", out v) ? v : null, 1);
            long cid = ToLong(fields.TryGetValue("cid", out v) ? v : null);
            if (!FolderAlive(u, aid, cid)) return Err("目录不存在");
            if (data == null || string.IsNullOrEmpty(fileName)) return Err("no file");
            SdFile f = AddFile(u, aid, cid, fileName, data);
            return Ok(M("message", "", "code", "0", "data", R(FileJson(f))));
        }

        private static int IndexOf(byte[] hay, byte[] needle, int from)
        {
            for (int i = Math.Max(0, from); i <= hay.Length - needle.Length; i++)
            {
                int j = 0;
                while (j < needle.Length && hay[i + j] == needle[j]) j++;
                if (j == needle.Length) return i;
            }
            return -1;
        }

        /// <summary>GET /dl/&lt;file id&gt;: the file's bytes.</summary>
        private string Download(Ctx c)
        {
            long id = ToLong(c.Path.Trim('/'), -1);
            SdFile f = Users.SelectMany(u => u.Files).FirstOrDefault(x => x.Id == id);
            return SendBytes(c, f == null ? null : f.Bytes);
        }

        /// <summary>Writes bytes honouring "Range: bytes=N-[M]" (206 + Content-Range; "bytes */T" when N >= T); 404 when null.</summary>
        private static string SendBytes(Ctx c, byte[] data)
        {
            var r = c.Response;
            if (data == null) { r.StatusCode = 404; return null; }
            long total = data.LongLength, from = -1, to = total - 1;
            var m = Regex.Match(c.Request.Headers["Range"] ?? "", @"^\s*bytes\s*=\s*(\d+)\s*-\s*(\d*)");
            if (m.Success)
            {
                from = long.Parse(m.Groups[1].Value);
                if (m.Groups[2].Value.Length > 0) to = Math.Min(to, long.Parse(m.Groups[2].Value));
            }
            r.ContentType = "application/octet-stream";
            if (from < 0) { r.StatusCode = 200; from = 0; }
            else if (from >= total)
            {
                r.StatusCode = 206;
                r.AddHeader("Content-Range", "bytes */" + total);
                r.ContentLength64 = 0;
                return null;
            }
            else
            {
                if (to < from) to = total - 1;
                r.StatusCode = 206;
                r.AddHeader("Content-Range", "bytes " + from + "-" + to + "/" + total);
            }
            long start = from, count = to - from + 1;
            r.ContentLength64 = count;
            c.Deferred = () => r.OutputStream.Write(data, (int)start, (int)count);
            return null;
        }
        #endregion
    }
}
