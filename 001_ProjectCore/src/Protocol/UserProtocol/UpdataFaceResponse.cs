/*
 * A response whose data is a UserFaceInfo, declared alongside it. That type repeats the request's
 * three fields face_l, face_m and face_s, all as strings.
 */
namespace ProjectCore.Protocol.UserProtocol
{
    public class UpdataFaceResponse:ResponseBase
    {
        public UserFaceInfo data
        {
            get;
            set;
        }
    }
    public class UserFaceInfo 
    {
        public string face_l
        {
            get;
            set;
        }
        public string face_m
        {
            get;
            set;
        }
        public string face_s
        {
            get;
            set;
        }
    }
}
