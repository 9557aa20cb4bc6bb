namespace ProjectCore.Model
{
    /// <summary>
    /// 升级信息。
    /// </summary>
    public class ExpInfo
    {
        /// <summary>
        /// 当前等级
        /// </summary>
        public long level { get; set; }
        /// <summary>
        /// 当前等级的起点经验
        /// </summary>
        public long exp_current_level { get; set; }
        /// <summary>
        /// 下一个等级
        /// </summary>
        public long exp_next_level { get; set; }
        /// <summary>
        /// 需要升级需要经验总数。
        /// </summary>
        public long exp_next_level_need { get; set; }
        /// <summary>
        /// 进度百分比,以0到1的小数表示, 例如0.5表示今天的任务完成了50%
        /// </summary>
        public string exp_percent { get; set; }
        /// <summary>
        /// 总经验
        /// </summary>
        public long exp_total { get; set; }
    }
}
