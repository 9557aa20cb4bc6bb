/*
 * Reply to the user sync request. It does not inherit ResponseBase, so ProtocolUtil's checks
 * cannot take it. Instead it reports the outcome in its own res, errmsg and errno strings and
 * carries the user and box records.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using ProjectCore.Model;

namespace ProjectCore.Protocol.Sync
{
    public class SyncUserInfoResponse
    {
        public SyncUserInfoResponse()
        {

        }

        public string res
        {
            get;
            set;
        }

        public string errmsg
        {
            get;
            set;
        }

        public string errno
        {
            get;
            set;
        }

        public SyncUserInfo user
        {
            get;
            set;
        }

        public SyncBoxInfo box
        {
            get;
            set;
        }
    }
}
