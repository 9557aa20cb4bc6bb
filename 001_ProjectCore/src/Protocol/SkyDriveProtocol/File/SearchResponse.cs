/*
 * Adds to ResponseBase a data list of SdFileInfo, which is null until assigned.
 */
using System.Collections.Generic;
using ProjectCore.Model;

namespace ProjectCore.Protocol.SkyDriveProtocol.File
{
    public class SearchResponse:ResponseBase
    {
        public List<SdFileInfo> data { get; set; }
    }
}
