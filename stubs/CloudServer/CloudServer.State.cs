// Stand-in for the cloud-drive service's account and storage state (not the real service): users,
// their drive trees, sync boxes and the shared JSON helpers the handlers use.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Security.Cryptography;
using System.Text;

namespace CloudServer
{
    public class User
    {
        public long Id;
        public string Account;
        /// <summary>Lower-case hex SHA1 of the password (UTF-8).</summary>
        public string PasswordSha1;
        public string Name;
        public string Email;
        public string Mobile;
        /// <summary>Session token handed out by login as `resource` (the `source` of later calls).</summary>
        public string Token;
        public string BoxToken;
        public string Face = "";
        public string QuestionKey = "";
        public string Question = "";
        public string Answer = "";
        public bool BoxActivated;
        public readonly List<SdFile> Files = new List<SdFile>();
        public readonly List<SdFolder> Folders = new List<SdFolder>();
        public readonly List<SyncEntry> Box = new List<SyncEntry>();
    }

    /// <summary>A file in a user's drive; Cid 0 = the top folder of area Aid.</summary>
    public class SdFile
    {
        public long Id;
        public long OwnerId;
        public int Aid;
        public long Cid;
        public string Name;
        public string Description = "";
        public byte[] Bytes;
        public string Sha1;
        public string PickCode;
        public bool Shared;
        /// <summary>In the recycle bin.</summary>
        public bool Deleted;
        public long Time;
    }

    public class SdFolder
    {
        public long Id;
        public int Aid;
        public long Pid;
        public string Name;
        public string PickCode;
        public bool Shared;
        public bool Deleted;
        public long Time;
    }

    /// <summary>An entry of a sync box; Dir is the parent path ending with "/".</summary>
    public class SyncEntry
    {
        public string Id;
        public string Dir;
        public string Name;
        public bool IsDir;
        public byte[] Bytes = new byte[0];
        public long Time;
        public int Version = 1;
    }

    public partial class CloudServer
    {
        public readonly List<User> Users = new List<User>();
        /// <summary>The client's CoreConfig.PrivateKey, used to check the login sign.</summary>
        public string PrivateKey = "";
        private long lastId = 1000;
        private readonly Random random = new Random();
        private readonly Dictionary<string, string> valiCodes = new Dictionary<string, string>();

        public static readonly int[] Areas = { 1, 2, 3, 4, 9 };
        public static string AreaName(int aid)
        {
            switch (aid)
            {
                case 2: return "我的文档";
                case 3: return "我的相册";
                case 4: return "我的音乐";
                case 9: return "我的视频";
                default: return "我的文件";
            }
        }

        #region setup
        /// <summary>Adds an account (mobile or e-mail) storing SHA1(password).</summary>
        public User AddUser(string account, string password)
        {
            lock (Sync)
            {
                var u = new User { Id = NextId(), Account = account, PasswordSha1 = Sha1Hex(password), Name = account, BoxToken = NewToken() };
                if (account.Contains("@")) { u.Email = account; u.Mobile = ""; } else { u.Mobile = account; u.Email = ""; }
                Users.Add(u);
                return u;
            }
        }

        public void SetSyncBoxActivated(string account, bool activated)
        {
            lock (Sync) UserByAccount(account).BoxActivated = activated;
        }

        /// <summary>Adds a folder named name under dir ("/" or "/a/b") of the user's sync box; returns its id.</summary>
        public string AddSyncFolder(string account, string dir, string name)
        {
            return AddSync(account, dir, name, true, new byte[0]);
        }

        /// <summary>Adds a file under dir ("/" or "/a/b") of the user's sync box; returns its id.</summary>
        public string AddSyncFile(string account, string dir, string name, byte[] bytes)
        {
            return AddSync(account, dir, name, false, bytes);
        }

        private string AddSync(string account, string dir, string name, bool isDir, byte[] bytes)
        {
            lock (Sync)
            {
                var e = new SyncEntry { Id = "s" + NextId(), Dir = DirKey(dir), Name = name, IsDir = isDir, Bytes = bytes ?? new byte[0], Time = Now() };
                UserByAccount(account).Box.Add(e);
                return e.Id;
            }
        }

        /// <summary>The last verification code issued for a mobile number or e-mail address (null if none).</summary>
        public string LastValiCode(string mobileOrEmail)
        {
            lock (Sync)
            {
                string code;
                return mobileOrEmail != null && valiCodes.TryGetValue(mobileOrEmail, out code) ? code : null;
            }
        }
        #endregion

        #region lookups
        public User UserByToken(string token)
        {
            if (string.IsNullOrEmpty(token)) return null;
            return Users.Find(u => u.Token == token);
        }

        public User UserById(long id)
        {
            return Users.Find(u => u.Id == id);
        }

        public User UserByAccount(string account)
        {
            if (string.IsNullOrEmpty(account)) return null;
            return Users.Find(u => u.Account == account || u.Email == account || u.Mobile == account);
        }

        private SdFolder FolderOf(User u, long cid)
        {
            return u.Folders.Find(f => f.Id == cid);
        }

        private SdFile FileOf(User u, long id)
        {
            return u.Files.Find(f => f.Id == id);
        }

        /// <summary>True when (aid, cid) is an area top or a folder of the area that is not in the bin (nor below one).</summary>
        private bool FolderAlive(User u, int aid, long cid)
        {
            for (int depth = 0; cid != 0 && depth < 1000; depth++)
            {
                var f = FolderOf(u, cid);
                if (f == null || f.Deleted || f.Aid != aid) return false;
                cid = f.Pid;
            }
            return Array.IndexOf(Areas, aid) >= 0;
        }

        private bool FileAlive(User u, SdFile f)
        {
            return !f.Deleted && FolderAlive(u, f.Aid, f.Cid);
        }
        #endregion

        #region drive
        /// <summary>Puts a new file into (aid, cid) of the user's drive.</summary>
        public SdFile AddFile(User u, int aid, long cid, string name, byte[] bytes)
        {
            lock (Sync)
            {
                bytes = bytes ?? new byte[0];
                var f = new SdFile { Id = NextId(), OwnerId = u.Id, Aid = aid, Cid = cid, Name = name, Bytes = bytes, Sha1 = Sha1Hex(bytes), PickCode = NewPickCode(), Time = Now() };
                u.Files.Add(f);
                return f;
            }
        }

        /// <summary>Puts a new folder into (aid, pid) of the user's drive.</summary>
        public SdFolder AddFolder(User u, int aid, long pid, string name)
        {
            lock (Sync)
            {
                var f = new SdFolder { Id = NextId(), Aid = aid, Pid = pid, Name = name, PickCode = NewPickCode(), Time = Now() };
                u.Folders.Add(f);
                return f;
            }
        }

        public string DownloadUrl(SdFile f)
        {
            return BaseUrl + "/dl/" + f.Id;
        }

        /// <summary>The SdFileInfo wire object of a file.</summary>
        public string FileJson(SdFile f)
        {
            return O("file_id", f.Id.ToString(), "file_size", f.Bytes.LongLength, "file_name", f.Name,
                "real_user_ptime", f.Time.ToString(), "file_description", f.Description, "url", DownloadUrl(f),
                "category_id", f.Cid.ToString(), "area_id", f.Aid.ToString(), "pick_code", f.PickCode,
                "is_share", f.Shared ? "1" : "0", "ico", Ext(f.Name), "sha1", f.Sha1);
        }
        #endregion

        #region JSON and helpers
        public string Ok(string extraJsonMembers = null)
        {
            return "{\"state\":true,\"error\":\"\"" + (string.IsNullOrEmpty(extraJsonMembers) ? "" : "," + extraJsonMembers) + "}";
        }

        public string Err(string message)
        {
            return "{\"state\":false,\"error\":" + J(message) + "}";
        }

        /// <summary>The quoted JSON string of s (null gives "").</summary>
        public static string J(string s)
        {
            var sb = new StringBuilder("\"");
            foreach (char ch in s ?? "")
            {
                switch (ch)
                {
                    case '"': sb.Append("\\\""); break;
                    case '\\': sb.Append("\\\\"); break;
                    case '\n': sb.Append("\\n"); break;
                    case '\r': sb.Append("\\r"); break;
                    case '\t': sb.Append("\\t"); break;
                    default:
                        if (ch < ' ') sb.Append("\\u").Append(((int)ch).ToString("x4"));
                        else sb.Append(ch);
                        break;
                }
            }
            return sb.Append('"').ToString();
        }

        /// <summary>Already-built JSON text for O/Arr.</summary>
        private class Raw
        {
            public string Text;
        }

        private static Raw R(string json)
        {
            return new Raw { Text = json };
        }

        /// <summary>A compact JSON object from name/value pairs (string, int, long, bool or Raw).</summary>
        private static string O(params object[] kv)
        {
            return "{" + M(kv) + "}";
        }

        /// <summary>The members of O(kv) without the braces (for Ok's extra members).</summary>
        private static string M(params object[] kv)
        {
            var sb = new StringBuilder();
            for (int i = 0; i + 1 < kv.Length; i += 2)
            {
                if (i > 0) sb.Append(',');
                sb.Append(J((string)kv[i])).Append(':').Append(V(kv[i + 1]));
            }
            return sb.ToString();
        }

        private static string V(object v)
        {
            if (v is Raw) return ((Raw)v).Text;
            if (v is bool) return (bool)v ? "true" : "false";
            if (v is int || v is long) return Convert.ToString(v, CultureInfo.InvariantCulture);
            return J(v as string);
        }

        private static Raw Arr(IEnumerable<string> items)
        {
            return R("[" + string.Join(",", items) + "]");
        }

        private static Raw StrArr(IEnumerable<string> items)
        {
            var l = new List<string>();
            foreach (var s in items) l.Add(J(s));
            return Arr(l);
        }

        private long NextId()
        {
            return ++lastId;
        }

        private static long Now()
        {
            return DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        }

        private static string NewToken()
        {
            return Guid.NewGuid().ToString("N");
        }

        private string NewPickCode()
        {
            const string chars = "abcdefghijkmnpqrstuvwxyz23456789";
            var sb = new StringBuilder();
            for (int i = 0; i < 8; i++) sb.Append(chars[random.Next(chars.Length)]);
            return sb.ToString();
        }

        public static string Sha1Hex(string s)
        {
            return Sha1Hex(Encoding.UTF8.GetBytes(s ?? ""));
        }

        public static string Sha1Hex(byte[] b)
        {
            return Convert.ToHexString(SHA1.HashData(b)).ToLowerInvariant();
        }

        public static string Md5Hex(string s)
        {
            return Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(s ?? ""))).ToLowerInvariant();
        }

        /// <summary>Lower-case extension without the dot ("" if none).</summary>
        private static string Ext(string name)
        {
            int i = (name ?? "").LastIndexOf('.');
            return i < 0 ? "" : name.Substring(i + 1).ToLowerInvariant();
        }

        /// <summary>A sync-box directory as stored in SyncEntry.Dir: leading and trailing "/".</summary>
        private static string DirKey(string dir)
        {
            dir = string.IsNullOrEmpty(dir) ? "/" : dir;
            if (!dir.StartsWith("/")) dir = "/" + dir;
            return dir.EndsWith("/") ? dir : dir + "/";
        }

        private static long ToLong(string s, long def = 0)
        {
            long l;
            return long.TryParse((s ?? "").Trim(), out l) ? l : def;
        }

        private static int ToInt(string s, int def = 0)
        {
            int i;
            return int.TryParse((s ?? "").Trim(), out i) ? i : def;
        }

        private static List<long> Ids(string list)
        {
            var r = new List<long>();
            foreach (var p in (list ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries))
            {
                long l;
                if (long.TryParse(p.Trim(), out l)) r.Add(l);
            }
            return r;
        }
        #endregion
    }
}
