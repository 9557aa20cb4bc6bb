namespace ProjectCore.Protocol.UserProtocol
{
    public class MobilShareRequst
    {
        /// <summary>
        /// Every new instance starts with ac set to SHARE. All other fields start null.
        /// </summary>
        public MobilShareRequst() 
        {
            this.ac = "SHARE";
        }

        /// <summary>
        /// 用戶ID
        /// </summary>
        public string user_id { get; set; }
        /// <summary>
        /// 終端類型
        /// </summary>
        public string source { get; set; }
        /// <summary>
        /// 專屬空間名稱
        /// </summary>
        public string aid { get; set; }
        /// <summary>
        /// 資源庫匯入的內容分類
        /// </summary>
        public string cid { get; set; }
        /// <summary>
        /// 好友的通訊號碼
        /// </summary>
        public string mobile { get; set; }
        /// <summary>
        /// 檔案編號
        /// </summary>
        public string file_id { get; set; }
        /// <summary>
        /// 動作
        /// </summary>
        public string ac { get; set; }
    }
}
