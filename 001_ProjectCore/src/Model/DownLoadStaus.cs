namespace ProjectCore.Model
{
    //下載任務狀態
    public enum DownLoadStaus
    { 
        /// <summary>
        /// Members take integer values 0 to 4 in this order, so reordering them changes those
        /// values.
        /// </summary>
        Downloading,//下載中
        Failed,//下載失敗
        Stop,//用戶中斷下載
        Finish,//完成下載
        Pause//暂停
    }

}
