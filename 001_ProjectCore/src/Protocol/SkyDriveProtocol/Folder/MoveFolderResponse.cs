/*
 * Adds to ResponseBase a data list of ItemInfo entries, which is null until the response fills it.
 */
using System.Collections.Generic;
using ProjectCore.Model;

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
