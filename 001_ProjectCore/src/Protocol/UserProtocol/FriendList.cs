/*
 * Friend list request whose constructor presets method to "friends"; callers add a match_key
 * filter. The response holds count, a long stime and the FriendInfo items.
 */
using ProjectCore.Model;
using System.Collections.ObjectModel;

namespace ProjectCore.Protocol.UserProtocol
{
    public class FriendListRequst : SkyDriveRequstBase
    {
        public FriendListRequst()
        {
            this.method = "friends";
        }

        public string method { get; set; }

        public string match_key { get; set; }
    }

    public class FriendListResponse : ResponseBase
    {
        public int count { get; set; }

        public long stime { get; set; }
        public ObservableCollection<FriendInfo> data { get; set; }
    }
}
