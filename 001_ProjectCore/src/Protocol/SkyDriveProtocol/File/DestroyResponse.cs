/*
 * Destroy result with a plain List of ItemInfo in data, plus ResponseBase fields.
 */
using System.Collections.Generic;
using ProjectCore.Protocol;
using ProjectCore.Model;

namespace ProjectCore.Protocol.SkyDriveProtocol.File
{
    public class DestroyResponse :ResponseBase
    {
        public List<ItemInfo> data { get; set; }
    }
}
