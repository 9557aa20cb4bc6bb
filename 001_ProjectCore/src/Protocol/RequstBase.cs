/*
 * Request base types: RequstBase carries user_id, and SkyDriveRequstBase adds source and from,
 * with from preset to 4 for every derived request.
 */
namespace ProjectCore.Protocol
{
    using System.Runtime.CompilerServices;

    public class RequstBase
    {
        public string user_id { get; set; }
    }


    /// <summary>
    /// 基础请求类
    /// </summary>
    public class SkyDriveRequstBase : RequstBase
    {
        public SkyDriveRequstBase()
        {
            this.from = 4;
       
        }

        public string source { get; set; }

        public int from { get; set; }
    }
}
