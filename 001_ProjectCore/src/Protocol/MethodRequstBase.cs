/*
 * Request base that adds a method name to the SkyDrive request fields.
 */
namespace ProjectCore.Protocol
{
    public class MethodRequstBase : SkyDriveRequstBase
    {
        public string method { get; set; }
    }
}
