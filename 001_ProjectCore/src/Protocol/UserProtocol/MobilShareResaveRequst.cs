/*
 * Request that acts on a share code for a user. The constructor presets ac to "SAVE". The response
 * returns SdFileInfo entries together with a count, a cid and a pick_code.
 */
using System.Collections.Generic;
using ProjectCore.Model;
namespace ProjectCore.Protocol.UserProtocol
{
    public class MobilShareResaveRequst
    {

        public MobilShareResaveRequst()
        {
            ac = "SAVE";
        }
        public string user_id { get; set; }
        public string source { set; get; }
        public string ac { get; set; }
        public string code { get; set; }
    }
    public class MobilShareResaveResponse : ResponseBase
    {
        public List<SdFileInfo> data {get;set;}
        public int count { get; set; }
        public string cid { get; set; }
        public string pick_code { get; set; }
    }
}
