/*
 * Request and response shapes for a revert call: the request carries source, user_id and tid
 * strings, and the response lists ItemInfo entries in data.
 */
using System.Collections.Generic;
using ProjectCore.Model;

namespace ProjectCore.Protocol.SkyDriveProtocol
{
    /// <summary>
    /// 访问控制中心的
    /// </summary>
    public class RevertRequest
    {
        public string source { get; set; }
        public string user_id { get; set; }
        public string tid { get; set; }
    }

    public class RevertResponse : ResponseBase
    {
        public List<ItemInfo> data { get; set; }
    }
}
