namespace ProjectCore.Protocol.SkyDriveProtocol.Plugin
{
    /// <summary>
    /// What a share hands to the share page: the shared item's name and its public link.
    /// </summary>
    public class ShareDataInfo
    {
        public string ShareName { get; set; }
        public string ShareUrl { get; set; }
    }
}
