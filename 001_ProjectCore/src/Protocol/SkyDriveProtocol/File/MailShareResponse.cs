/*
 * Mail-share response that adds no fields to ResponseBase.
 */
namespace ProjectCore.Protocol.SkyDriveProtocol.File
{
    public class MailShareResponse: ResponseBase 
    {
    }
}
