/*
 * Response type with no members of its own; all of its fields come from ResponseBase.
 */
using ProjectCore;
using ProjectCore.Protocol;

namespace ProjectCore.Protocol.UserProtocol
{
    public class UpdataWeiboResponse : ResponseBase
    {
 
    }
}
