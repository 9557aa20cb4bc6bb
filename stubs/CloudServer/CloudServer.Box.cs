// Stand-in for the cloud-drive service's sync-box API (not the real service): BoxCommonUrl ("/box"),
// replies {res, errmsg, errno}; errno "901" = sync box not activated.
using System.Collections.Generic;
using System.Linq;

namespace CloudServer
{
    public partial class CloudServer
    {
        private static readonly string[] BoxFields = { "cdir", "cname", "type", "id", "url", "size", "ctime", "mtime", "version" };

        private void RegisterBox()
        {
            prefixes["/box"] = Box;
        }

        private static string BoxErr(string errno, string errmsg)
        {
            return O("res", "0", "errmsg", errmsg, "errno", errno);
        }

        private string Box(Ctx c)
        {
            User u = UserById(ToLong(c["uid"], -1));
            if (u == null || string.IsNullOrEmpty(c["token"]) || c["token"] != u.BoxToken)
            {
                if (c.Path == "/web/get") { c.Response.StatusCode = 403; return null; }
                return BoxErr("401", "token invalid");
            }
            if (!u.BoxActivated)
            {
                if (c.Path == "/web/get") { c.Response.StatusCode = 403; return null; }
                return BoxErr("901", "同步盘未激活");
            }
            switch (c.Path)
            {
                case "/web/info":
                    long used = u.Box.Sum(e => e.Bytes.LongLength);
                    return O("res", "1", "errmsg", "", "errno", "0",
                        "user", R(O("name", u.Name, "id", u.Id.ToString(), "email", u.Email, "score", "0", "level", "1")),
                        "box", R(O("size", "2147483648", "used", used.ToString(), "limit", "104857600")));
                case "/web/list":
                    {
                        string dir = DirKey(c["dir"]);
                        var all = u.Box.Where(e => e.Dir == dir).ToList();
                        int start = System.Math.Max(0, ToInt(c["start"])), limit = ToInt(c["limit"], 115);
                        if (limit <= 0) limit = 115;
                        var rows = all.Skip(start).Take(limit).Select(e => StrArr(new[] { e.Dir, e.Name, e.IsDir ? "d" : "f", e.Id,
                            e.IsDir ? "" : BaseUrl + "/box/web/get?uid=" + u.Id + "&path=" + System.Uri.EscapeDataString(e.Dir + e.Name) + "&token=" + u.BoxToken,
                            e.Bytes.LongLength.ToString(), e.Time.ToString(), e.Time.ToString(), e.Version.ToString() }).Text).ToList();
                        return O("res", "1", "errmsg", "", "errno", "0", "total", all.Count, "num", rows.Count, "start", start.ToString(),
                            "limit", limit.ToString(), "fields", StrArr(BoxFields), "end", start + rows.Count >= all.Count ? 1 : 0,
                            "time", Now().ToString(), "list", Arr(rows));
                    }
                case "/web/del":
                    {
                        var e = u.Box.Find(x => x.Id == c["id"]);
                        if (e == null) return BoxErr("404", "文件不存在");
                        string path = e.Dir + e.Name + "/";
                        u.Box.Remove(e);
                        if (e.IsDir) u.Box.RemoveAll(x => x.Dir.StartsWith(path));
                        return O("res", "ok", "total", u.Box.Count.ToString(), "errmsg", "", "errno", "0");
                    }
                case "/web/get":
                    {
                        var e = u.Box.Find(x => !x.IsDir && x.Dir + x.Name == c["path"]);
                        return SendBytes(c, e == null ? null : e.Bytes);
                    }
            }
            return BoxErr("404", "unknown api " + c.Path);
        }
    }
}
