/*
 * Sync delete parameters. The constructor presets format to json; uid, token, id and type start
 * null.
 */
namespace ProjectCore.Protocol.Sync
{
    public class SyncDelRequst
    {
        public SyncDelRequst()
        {
            format = "json";
        }

        public string uid { get; set; }
        
        public string token {get;set;}


        public string id { get; set; }

         
        public string type { get; set; }

        public string format {get;set;}
    }
}
