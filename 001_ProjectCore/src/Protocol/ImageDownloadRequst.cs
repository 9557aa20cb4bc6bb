/*
 * Shapes for image download requests and for DownloadInfo, which DownLoadManage.Add reads from the
 * NewDownload event to build a queued item.
 */
using ProjectBase.Event;
using ProjectCore.Model;

namespace ProjectCore.Protocol
{
    public class ImageDownloadRequst
    {
        public string source { get; set; }

        public string user_id { get; set; }

        public string url { get; set; }

        public string id { get; set; }

        public bool priority { get; set; }
    }

    public class ImageDownloadResponse : ResponseBase
    {
    }

    public class DownloadInfo
    {
        public string Id { get; set; }

        public string SavePath { get; set; }

        public string BuffingPath { get; set; }

        public string Url { get; set; }

        public string FileName { get; set; }

        /// <summary>
        /// Copied onto the item's TotolBytes when DownLoadManage builds it.
        /// </summary>
        public long TotalSize { get; set; }

        /// <summary>
        /// DownLoadManage copies this onto the item and then replaces it with the event's sender.
        /// </summary>
        public object UserState { get; set; }

        public Handler CompleteHandler { get; set; }
    }
}
