/*
 * Tree node for synchronised files and folders: each SyncFileInfo keeps its children in Files.
 * InitChildParent walks the tree depth first and sets each child's ParentFloder to its container,
 * repeating on every level. GetChild searches the subtree by Id. A null Files marks a leaf in both
 * walks.
 */
using System.Collections.ObjectModel;
using System.Runtime.Serialization;

namespace ProjectCore.Model
{
    [DataContract]
    public class SyncFileInfo : FileInfoBase<SyncFileInfo>
    {
        [DataMember]
        public string ParentFloderPath { get; set; }

        [DataMember]
        public string Version { get; set; }

        [DataMember]
        public int Total { get; set; }

        [DataMember]
        public string FileType { get; set; }

        private ObservableCollection<SyncFileInfo> _files;

        [DataMember]
        public ObservableCollection<SyncFileInfo> Files
        {
            get
            {
                return _files;
            }
            set
            {
                _files = value;
                NotifyPropertyChanged("Files");
            }
        }

        public bool Refresh { get; set; }

        /// <summary>
        /// Call after a tree is assigned or rebuilt, so that every descendant links back to its
        /// parent.
        /// </summary>
        public void InitChildParent()
        {
            if (_files == null)
                return;
            foreach (var file in _files)
            {
                file.ParentFloder = this;
                file.InitChildParent();
            }
        }
        /// <summary>
        /// Pre-order search: each child is checked before its own subtree, and the whole subtree is
        /// searched before the next sibling. The first match in that order is returned. The node
        /// itself is never compared, and null means no descendant has that Id.
        /// </summary>
        public SyncFileInfo GetChild(string id)
        {
            if (_files == null)
                return null;
            foreach (var file in _files)
            {
                if (file.Id == id)
                    return file;
                var d = file.GetChild(id);
                if (d != null)
                    return d;
            }
            return null;
        }
    }
}
