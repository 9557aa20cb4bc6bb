/*
 * Request for syncing a user's details: it carries uid and token, and its constructor presets
 * format to "json" so callers need not set it.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace ProjectCore.Protocol.Sync
{
    public class SyncUserInfoRequst
    {
        public SyncUserInfoRequst()
        {
            format = "json";
        }

        public string uid
        {
            get;
            set;
        }

        public string token
        {
            get;
            set;
        }

        public string format
        {
            get;
            set;
        }
    }
}
