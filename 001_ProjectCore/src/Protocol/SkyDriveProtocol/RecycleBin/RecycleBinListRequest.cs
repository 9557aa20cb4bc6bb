/*
 * Pairs a recycle-bin list request, paged by limit and offset, with its response. The response
 * returns a count, an rb_pass string and SdFileInfo entries.
 */
using System.Collections.Generic;
using ProjectCore.Model;

namespace ProjectCore.Protocol.SkyDriveProtocol.RecycleBin
{
   public  class RecycleBinListRequest
    {
       public string source { get; set; }
       public string user_id { get; set; }
       public int limit { get; set; }
       public int offset { get; set; }

    }
   public class RecycleBinListResponse : ResponseBase
   { 
       public int count { get; set; }
       public string rb_pass { get; set; }
       public List<SdFileInfo> data { get; set; }
   }
}
