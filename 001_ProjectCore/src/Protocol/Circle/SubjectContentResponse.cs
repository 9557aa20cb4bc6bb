/*
 * Reply to the subjectContent call, carrying a subject's title, category, creator, time, counters,
 * body text or URL and attachment details.
 */
namespace ProjectCore.Protocol.Circle
{
    public class SubjectContentResponse:MessageResponseBase
    {
        public string title { get; set; }
        public string category { get; set; }
        public string creator_id { get; set; }
        public string creator_name { get; set; }
        public string create_time { get; set; }
        public string browse_count { get; set; }
        public string reply_count { get; set; }
        public string content { get; set; }
        public string content_url { get; set; }
        /// <summary>
        /// The attachment fields are typed int and long, unlike the string counters above.
        /// </summary>
        public int attachment_count { get; set; }
        public long attachment_size { get; set; }
        public string attachment_id { get; set; }
    }
}
