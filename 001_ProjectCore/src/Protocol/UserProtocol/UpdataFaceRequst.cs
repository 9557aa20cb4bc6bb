/*
 * Extends SkyDriveRequstBase with three strings, face_l, face_m and face_s, on top of whatever the
 * base carries.
 */
namespace ProjectCore.Protocol.UserProtocol
{
    public class UpdataFaceRequst : SkyDriveRequstBase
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
