/*
 * Request and response for the loadSubjects call. The constructor presets sort to last_modify and
 * page_size to 15, so callers set only gid, start and optionally query_condition. The response
 * carries count, total and the subjects for the page.
 */
using ProjectCore.Model;
using System.Collections.ObjectModel;

namespace ProjectCore.Protocol.Circle
{
    public class SubjectListRequst : MethodRequstBase
    {
        public SubjectListRequst()
        {
            method = "loadSubjects";
            sort = "last_modify";
            page_size = 15;
        }

        public string gid
        {
            get;
            set;
        }

        public string query_condition { get; set; }

        public int start { get; set; }

        public string sort { get; set; }

        public int page_size { get; set; } 
    }
    public class SubjectListResponse : MessageResponseBase
    {
        public int count { get; set; }

        public int total { get; set; }
        public ObservableCollection<SubjectInfo> data { get; set; }
    }
}
