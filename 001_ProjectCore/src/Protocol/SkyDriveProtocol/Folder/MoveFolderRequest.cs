/*
 * Request fields that put the current pair aid and cid beside the target pair to_aid and to_cid,
 * next to source and user_id, all as strings.
 */
namespace ProjectCore.Protocol.SkyDriveProtocol.Folder
{
    public class MoveFolderRequest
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
        public string to_aid
        {
            get;
            set;
        }
        public string to_cid
        {
            get;
            set;
        }

    }
}
