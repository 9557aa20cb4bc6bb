/*
 * Declares no members of its own, so it carries only what ResponseBase defines.
 */
namespace ProjectCore.Protocol.SkyDriveProtocol.File
{
    public class ShareResponse:ResponseBase
    {
    }
}
