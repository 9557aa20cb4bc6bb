/*
 * Response to an attachment resave, holding the returned AffixFileResponseInfo items in an
 * ObservableCollection under data.
 */
namespace ProjectCore.Protocol.Circle
{
    using ProjectCore.Model;
    using System.Collections.ObjectModel;

    /// <summary>
    /// 保存主题下附件文件到sky drive上
    /// </summary>
    public class ResaveSubjectAffixFileResponse : MessageResponseBase
    {
        public ObservableCollection<AffixFileResponseInfo> data { get; set; }
    }
}
