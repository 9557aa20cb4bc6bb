using System.Collections.Generic;
using System.Runtime.Serialization;

namespace ProjectCore.Model
{
    /// <summary>
    /// 文件上传信息
    /// </summary>
    [DataContract]
    public class UploadInfo
    {
        /// <summary>
        /// 我的文件（为了兼容）
        /// </summary>
        [DataMember(Name="1")]
        public UploadItemInfo MyFile { get; set; }
        /// <summary>
        /// 文档
        /// </summary>
        [DataMember(Name = "2")]
        public UploadItemInfo MyDocument { get; set; }
        /// <summary>
        /// 照片
        /// </summary>
        [DataMember(Name = "3")]
        public UploadItemInfo MyPhoto { get; set; }
        /// <summary>
        /// 音乐
        /// </summary>
        [DataMember(Name = "4")]
        public UploadItemInfo MyMusic { get; set; }
        /// <summary>
        /// 影音
        /// </summary>
        [DataMember(Name = "9")]
        public UploadItemInfo MyVideo { get; set; }
        /// <summary>
        /// 任务列表刷新时间
        /// </summary>
        [DataMember]
        public string upload_share_time { get; set; }
        /// <summary>
        /// 最大任务数（展示任务数量可能少于这个值）
        /// </summary>
        [DataMember]
        public string upload_list_limit { get; set; }
        /// <summary>
        /// 上传开关 0 关闭  1 开启
        /// </summary>
        [DataMember]
        public long upload_onoff { get; set; }
        /// <summary>
        /// 上传开关关闭后的提示信息
        /// </summary>
        [DataMember]
        public string upload_onoff_tip { get; set; }
        /// <summary>
        /// RSA加密字符串（输出一样的，暂时忽略这个参数）
        /// </summary>
        [DataMember]
        public string upload_rsa { get; set; }
        /// <summary>
        /// 非离线上传url
        /// </summary>
        [DataMember]
        public string upload_url { get; set; }
        /// <summary>
        /// 离线上传url
        /// </summary>
        [DataMember]
        public string normal_upload_url { get; set; }
        /// <summary>
        /// 文件夹上传限制
        /// </summary>
        [DataMember]
        public string upload_dir_limit { get; set; }

    }

    /// <summary>
    /// 每个上传的aid，以及可以上传的地址，文件大小限制，可上传文件个数限制及文件类型限制
    /// </summary>
    public class UploadItemInfo
    {
        /// <summary>
        /// 上传位置ID
        /// </summary>
        public string aid { get; set; }
        /// <summary>
        /// 上传url
        /// </summary>
        public string upload_url { get; set; }
        /// <summary>
        /// 文件大小限制
        /// </summary>
        public long upload_size_limit { get; set; }
        /// <summary>
        /// 文件个数限制
        /// </summary>
        public long upload_num_limit { get; set; }
        /// <summary>
        /// 文件类型限制
        /// </summary>
        public List<string> upload_type_limit { get; set; }

    }
}
