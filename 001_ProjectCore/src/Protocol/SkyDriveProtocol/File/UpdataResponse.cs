/*
 * Response carrying an SdFileInfo in data, on top of the ResponseBase fields.
 */
using ProjectCore.Model;

namespace ProjectCore.Protocol.SkyDriveProtocol.File
{
    public class UpdataResponse : ResponseBase
    {
        /// <summary>
        /// 檔案資訊
        /// </summary>
        public SdFileInfo data;
    }
}
