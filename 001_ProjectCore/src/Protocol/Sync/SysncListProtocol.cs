/*
 * Request and response shapes for a paged file-list call; the request defaults format to "json",
 * and start and limit stay 0 unless set.
 */
using System.Collections.Generic;

namespace ProjectCore.Protocol.Sync
{
    public class SyncFileListRequst
    {
        public SyncFileListRequst()
        {
            format = "json";
        }

        //请求字段
        public string uid { get; set; }
        public string token { get; set; }
        public string dir { get; set; }
        public string id { get; set; }//	可选参数	获取指定父id的文件或目录列表
        public int start { get; set; }//   可选参数	列表起始位置 默认值 0
        public int limit { get; set; }//	可选参数	获取文件信息个数 默认值 115
        public string format { get; set; }//	可选参数	json或jsonp,用于指定输出文件的格式 默认为json
    }

    public class SyncFileListResponse
    {
        public string res { get; set; }//0	状态,（成功：1，失败：0 ）
        public string errmsg { get; set; }
        public string errno { get; set; }
        public int total { get; set; }//	总共包含的文件和目录数
        public int num { get; set; }//	当前获取列表中文件和目录的数量
        public string start { get; set; }// 起始位置
        public string limit { get; set; }//	获取个数
        public List<string> fields { get; set; }//	文件和目录的字段名,与list数组里每个元素一一对应
        public int end { get; set; }
        public string time { get; set; }
        /// <summary>
        /// Rows are columnar: a value's position matches its name's index in fields. Example:
        /// fields [id, name] and list [[5, a.txt]] give id 5 and name a.txt.
        /// </summary>
        public List<List<string>> list { get; set; }//	每个元素为一个文件或目录的字段值数组,字段名称为fields的值
    }
}
