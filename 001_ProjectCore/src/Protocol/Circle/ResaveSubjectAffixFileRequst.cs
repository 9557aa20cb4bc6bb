/*
 * Request to resave a subject's attachment files, identified by tid, gid, pickcodes, file_id, aid
 * and cid, on top of user_id, source and from.
 */
namespace ProjectCore.Protocol.Circle
{
    /// <summary>
    /// 保存主题下附件文件到sky drive上
    /// </summary>
    public class ResaveSubjectAffixFileRequst : SkyDriveRequstBase
    {
        public string tid { get; set; }

        public string gid { get; set; }

        public string pickcodes { get; set; }

        public string file_id { get; set; }

        public string aid { get; set; }

        public string cid { get; set; }

    }
}
