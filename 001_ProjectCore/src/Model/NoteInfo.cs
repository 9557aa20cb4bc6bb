/*
 * Plain data holder in which nid, create_time, title, mark and content are all strings, so any
 * time or id parsing is left to callers.
 */
namespace ProjectCore.Model
{
    public class NoteInfo
    {
        public string nid
        {
            get;
            set;
        }
        public string create_time
        {
            get;
            set;
        }
        public string title
        {
            get;
            set;
        }
        public string mark
        {
            get;
            set;
        }
        public string content
        {
            get;
            set;
        }
    }
}
