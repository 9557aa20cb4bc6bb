/*
 * Four string fields, source, user_id, tid and pass, with no defaults, so any left unset stay
 * null.
 */
namespace ProjectCore.Protocol.SkyDriveProtocol.RecycleBin
{
    public class DelRequest
    {
        public string source
        {
            get;
            set;
        }
        public string user_id
        {
            get;
            set;
        }
        public string tid
        {
            get;
            set;
        }

        public string pass
        {
            get;
            set;
        }
    }
}
