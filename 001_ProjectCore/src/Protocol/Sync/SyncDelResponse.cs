/*
 * Sync delete reply whose res, total, errmsg and errno fields are all strings, so numeric values
 * arrive as text.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;

namespace ProjectCore.Protocol.Sync
{
    public class SyncDelResponse 
    {
        public string res { get; set; }
        public string total { get; set; }
        public string errmsg { get; set; }
        public string errno { get; set; }
    }
}
