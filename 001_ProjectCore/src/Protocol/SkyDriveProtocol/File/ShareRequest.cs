/*
 * Plain request fields in which source, user_id, aid, cid and ids are strings, and flag is an int
 * that stays 0 unless set.
 */
namespace ProjectCore.Protocol.SkyDriveProtocol.File
{
    public class ShareRequest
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
        public string aid
        {
            get;
            set;
        }
        public string cid
        {
            get;
            set;
        }
        public string ids
        {
            get;
            set;
        }
        public int flag
        {
            get;
            set;
        }
    }
}
