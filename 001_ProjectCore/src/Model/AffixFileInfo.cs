/*
 * Plain data shapes for attached files. AffixFileInfo describes one attachment inside the file
 * collections of MsgInfo and SubjectInfo. AffixFileResponseInfo carries the per-file result with a
 * bool state and message code and text. Sizes and flags stay strings.
 */
namespace ProjectCore.Model
{
    public class AffixFileInfo
    {
        public string file_id { get; set; }

        public string file_name { get; set; }

        public string size { get; set; }

        public string file_size { get; set; }

        public string is_received { get; set; }

        public string pickcode { get; set; }
    }

    public class AffixFileResponseInfo
    {
        public bool state { get; set; }

        public string file_id { get; set; }

        public string file_name { get; set; }

        public string msg_code { get; set; }

        public string msg { get; set; }

        public string aid { get; set; }

        public string cid { get; set; }

        public string pick_code { get; set; }

        public string sha1 { get; set; }
    }
}
