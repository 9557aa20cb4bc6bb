namespace ProjectCore.Model
{
    /// <summary>
    /// 容量
    /// </summary>
    public class SpaceInfo
    {
        ///<summary>
        ///扩容部分的容量
        ///</summary>
        public long size_total_extend { get; set; }        

        ///<summary>
        ///已使用容量(转化后大小GB、MB ...)
        ///</summary>
        public string size_used { get; set; } //Byte转换到MB->GB

        ///<summary>
        ///总容量(次字段为空)
        ///</summary>
        public long size_total_vip { get; set; }

        ///<summary>
        ///用户添加部分的容量
        ///</summary>
        public long size_total_base { get; set; }  

        ///<summary>
        ///总容量(转化后大小GB、MB ...)
        ///</summary>
        public string size_total { get; set; } //Byte转换到MB->GB        

        ///<summary>
        ///未使用容量
        ///</summary>
        public string size_remain { get; set; } //Byte转换到MB->GB        

        ///<summary>
        ///使用容量百分比
        ///</summary>
        public string size_used_percent { get; set; }

        /// <summary>
        /// 总容量
        /// </summary>
        public long byte_size_total { get; set; }
        /// <summary>
        /// 已使用容量
        /// </summary>
        public long byte_size_used { get; set; }
        /// <summary>
        /// vip容量
        /// </summary>
        public long byte_size_total_vip { get; set; }
    }
}
