/*
 * App-wide holder for transfer lists bound to the UI. Current lazily creates one shared instance,
 * and each of the three ObservableCollection properties creates an empty collection on first read.
 * Setters replace a whole collection and raise PropertyChanged so bindings switch to it. Adding or
 * removing items notifies through the collection itself.
 */
using ProjectCore.mvvm;
using System.Collections.ObjectModel;
using ProjectCore.Model;

namespace ProjectCore.ProjectData
{
    public class ProjectDatas : BaseNotify
    {

        #region 单例

        private static ProjectDatas _current;
        /// <summary>
        /// The setter lets code swap in another instance; for example, setting null makes the next
        /// read create a fresh empty one.
        /// </summary>
        public static ProjectDatas Current
        {
            get
            {
                if (_current == null)
                {
                    _current = new ProjectDatas();
                }
                return ProjectDatas._current;

            }
            set
            {
                ProjectDatas._current = value;
            }
        }
        #endregion

        ObservableCollection<DownLoadItem> _downloads;
        /// <summary>
        /// Lazy creation in the getter raises no PropertyChanged, so a binding evaluated before any
        /// set still gets the same collection that later reads return.
        /// </summary>
        public ObservableCollection<DownLoadItem> DownLoadData
        {
            get
            {
                if (_downloads == null)
                {
                    _downloads = new ObservableCollection<DownLoadItem>();
                }
                return _downloads;
            }
            set
            {
                _downloads = value;

                RaisePropertyChanged("DownLoadData");
            }
        }

        /// <summary>
        /// Kept separate from DownLoadData; nothing here moves an item from one list to the other.
        /// </summary>
        ObservableCollection<DownLoadItem> _downloadsComp;


        public ObservableCollection<DownLoadItem> DownLoadComplete
        {
            get
            {
                if (_downloadsComp == null)
                {
                    _downloadsComp = new ObservableCollection<DownLoadItem>();
                }
                return _downloadsComp;
            }
            set
            {
                _downloadsComp = value;

                RaisePropertyChanged("DownLoadComplete");
            }
        }



        ObservableCollection<UploadItem> _uploads;
        public ObservableCollection<UploadItem> UpLoadData
        {
            get
            {
                if (_uploads == null)
                {
                    _uploads = new ObservableCollection<UploadItem>();
                }
                return _uploads;
            }
            set
            {
                _uploads = value;

                RaisePropertyChanged("UpLoadData");
            }
        }
    }
}
