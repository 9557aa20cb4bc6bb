/*
 * Adds nothing to SkyDriveRequstBase, so it carries only the base fields.
 */
namespace ProjectCore.Protocol.UserProtocol
{
      public class UserQuestionRequst:SkyDriveRequstBase
     {
     }
}
