using ProjectCore.Protocol.UserProtocol;

namespace ProjectCore.Protocol.Note
{
    /// <summary>
    /// Cloud note request identified by nid. Per its comment, mark is only used by custom notes.
    /// </summary>
    public class CreatNoteRequst : SkyDriveRequstBase
    {
        /// <summary>
        /// 内容
        /// </summary>
        public string content { get; set; }

        /// <summary>
        /// noteId
        /// </summary>
        public string nid { get; set; }

        /// <summary>
        /// 自定义字段_即记事本类型标识（自定义便签用到）
        /// </summary>
        public string mark { get; set; }
    }
}
