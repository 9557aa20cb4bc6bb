/*
 * Plain data records for a user, storage figures and friends, with every field held as a string.
 * Without JsonProperty attributes, Json.NET matches keys to these exact property names, so
 * renaming a property changes the key it reads and writes.
 */
using Newtonsoft.Json;

namespace ProjectCore.Model
{
    public class SyncUserInfo
    {
        public string name { get; set; }
        public string id { get; set; }
        public string email { get; set; }
        public string score { get; set; }
        public string level { get; set; }
    }

    public class SyncBoxInfo
    {
        /// <summary>
        /// Sizes are strings, so callers have to parse them before comparing or computing usage.
        /// </summary>
        public string size { get; set; }
        public string used { get; set; }
        public string limit { get; set; }
    }

    public class FriendInfo
    {
        public string user_id { get; set; }
        public string user_name { get; set; }
        public string remark { get; set; }
        public string online { get; set; }
        public string mobile { get; set; }
        public string email { get; set; }
        public string face_s { get; set; }
        public string face_m { get; set; }
        public string gender { get; set; }
        public string age { get; set; }
        public string location { get; set; }
        public string sign { get; set; }
        public string group_id { get; set; }
        public string group_name { get; set; }

        /// <summary>
        /// Returns an empty string, so a FriendInfo shown directly as text displays nothing.
        /// </summary>
        public override string ToString()
        {
            return "";
        }
    }

    public class SysFriend
    {
        public string user_id { get; set; }
        public string user_name { get; set; }
        public string message { get; set; }
    }
}
