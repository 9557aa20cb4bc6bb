using System.Collections.Generic;
using ProjectCore.Model;

namespace ProjectCore.Protocol.SkyDriveProtocol
{
    public class DestroyAllResponse : ResponseBase
    {
        public List<ItemInfo> data { get; set; }
    }
}
