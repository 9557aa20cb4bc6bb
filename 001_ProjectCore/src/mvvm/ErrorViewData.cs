using System;

namespace ProjectCore.mvvm
{
    /// <summary>
    /// 错误视图数据。
    /// </summary>
    public class ErrorViewData 
    {
        /// <summary>
        /// 错误内容。
        /// </summary>
        public String ErrorMessage { get; set; }
    }
}
