/*
 * Response whose data holds a list of ItemInfo entries, on top of ResponseBase.
 */
using System.Collections.Generic;
using ProjectCore.Model;

namespace ProjectCore.Protocol.SkyDriveProtocol.Folder
{
    public class DestroyFolderResponse : ResponseBase
    {
        public List<ItemInfo> data { get; set; }
    }
}
