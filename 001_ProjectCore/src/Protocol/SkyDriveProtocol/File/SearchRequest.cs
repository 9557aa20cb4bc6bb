/*
 * Request fields in which source, user_id and search_value are strings, and limit and offset are
 * ints that stay 0 unless set.
 */
namespace ProjectCore.Protocol.SkyDriveProtocol.File
{
    public class SearchRequest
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
        public string search_value
        {
            get;
            set;
        }
        public int limit
        {
            get;
            set;
        }
        public int offset
        {
            get;
            set;
        }


    }
}
