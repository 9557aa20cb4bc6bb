/*
 * Response whose data field holds a list of ItemInfo items.
 */
using System.Collections.Generic;
using ProjectCore.Model;

namespace ProjectCore.Protocol.SkyDriveProtocol.File
{
    public class FileMoveResponse : ResponseBase
    {
        public List<ItemInfo>  data { get; set; }
    }
}
