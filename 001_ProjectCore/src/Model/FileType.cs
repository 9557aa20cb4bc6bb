namespace ProjectCore.Model
{
    /// <summary>
    /// 文件格式
    /// </summary>
    public class FileType
    {
        /// <summary>
        /// 类型代码
        /// </summary>
        public string type { get; set; }
    }
}
