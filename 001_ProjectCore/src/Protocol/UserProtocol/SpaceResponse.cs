/*
 * Adds to ResponseBase a single SpaceInfo object in data.
 */
using ProjectCore.Model;

namespace ProjectCore.Protocol.UserProtocol
{
    public class SpaceResponse : ResponseBase
    {
        public SpaceInfo data { get; set; }
    }
}
