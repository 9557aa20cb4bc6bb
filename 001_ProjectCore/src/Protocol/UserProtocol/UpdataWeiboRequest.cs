/*
 * Plain request data: string fields plus a numeric user_id, with no base class and no logic. The
 * class enforces none of the identity or format rules described in its remarks, so those rules
 * hold only if callers fill the fields to match.
 */
using ProjectCore.Protocol;

namespace ProjectCore.Protocol.UserProtocol
{
    /// <summary>
    /// user_id is a long, so it always holds a number (0 when never set) and can never be null like
    /// the string fields.
    /// </summary>
    public class UpdataWeiboRequest
    {
        /// <summary>
        /// 认证HASH
        /// </summary>      
        public string source { get; set; }

        /// <summary>
        /// user_id与([email]+[user_name])不能全为空，其中当user_id不为空的时候，以user_id为准
        /// </summary>      
        public long user_id { get; set; }

        /// <summary>
        /// user_id与([email]+[user_name])不能全为空，其中当user_id不为空的时候，以user_id为准    
        /// </summary>      
        public string user_name { get; set; }

        /// <summary>
        /// user_id与([email]+[user_name])不能全为空，其中当user_id不为空的时候，以user_id为准
        /// </summary>      
        public string email { get; set; }

        /// <summary>
        /// 分享图片的json字符串。Pic文本，JSON格式，包含一个图片ID列表，例如：{"PicIDs":["1234567"]}。需要管理员分配相应权限。
        /// </summary>      
        public string weibo { get; set; }

        /// <summary>
        /// 控制软件展示样式的JSON格式：
        /// {"BgImg":".#3#bg.jpg","BgColor":"","BgClick":"ShowContent","Lnk":{"WebLnk":"http://www.sina.com.cn"},"Cmt":"sharefromgidgetsvc"}
        /// </summary>      
        public string weibo_txt { get; set; }

        /// <summary>
        /// 如果weibo内容中提供了图片ID，这里需要提供相应的文件名。如果提供了多个图片，以“*”分割，例如：aa.png*bb.png
        /// </summary>      
        public string pic { get; set; }
    }
}
