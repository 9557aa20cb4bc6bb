using System.Collections.Generic;

namespace ProjectCore.Protocol.SkyDriveProtocol.Folder
{
    public class MoveFolderResponse:ResponseBase
    {
        public List<ItemInfo> data
        {
            get;
            set;
        }
    }
}
