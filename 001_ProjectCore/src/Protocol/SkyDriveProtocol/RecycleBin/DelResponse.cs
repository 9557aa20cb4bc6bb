/*
 * Declares no members of its own and carries only what ResponseBase defines.
 */
namespace ProjectCore.Protocol.SkyDriveProtocol.RecycleBin
{
    public class DelResponse:ResponseBase
    {
    }
}
