namespace ProjectCore.Protocol.SkyDriveProtocol
{
    /// <summary>
    /// The same reply as a file delete: the deleted items as ItemInfo.
    /// </summary>
    public class DestroyAllResponse : File.DestroyResponse
    {
    }
}
