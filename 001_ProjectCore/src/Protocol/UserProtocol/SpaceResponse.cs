namespace ProjectCore.Protocol.UserProtocol
{
    public class SpaceResponse : ResponseBase
    {

    }
}
