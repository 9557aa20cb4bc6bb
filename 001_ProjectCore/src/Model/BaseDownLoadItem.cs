/*
 * Holds the observable, data-contract-serializable state of one download: id, status, byte counts,
 * paths, percent and URL. Each setter stores its backing field and raises PropertyChanged only
 * when the value differs, except Url, which raises on every assignment. The backing fields are
 * protected, so a subclass can change a count without a notification and call
 * NotifyPropertyChanged itself later. Every notification is routed through AppUtil.ExecuteOnUI,
 * because these setters are also called from worker and timer threads.
 */
using System;
using System.Xml.Serialization;
using System.IO.IsolatedStorage;
using System.ComponentModel;
using ProjectBase.Util;
using System.Runtime.Serialization;

namespace ProjectCore.Model {
    [DataContract]
    public class BaseDownLoadItem : INotifyPropertyChanged {

        #region Protected Member

        protected string filename, savepath, url, id;

        protected long receivedbytes, totolbytes;

        /// <summary>
        /// These three fields are volatile, so a read on another thread sees the latest write; the
        /// two long counters above are not.
        /// </summary>
        protected volatile int progress;

        protected volatile DownLoadStaus staus;


        protected volatile string statusmessage;

        #endregion

        /// <summary>
        /// Id的Get和Set方法
        /// </summary>
        [DataMember(Order = 0)]
        public string Id {
            get { return id; }
            set {
                if (value != id) {
                    id = value;
                    NotifyPropertyChanged("Id");
                }
            }
        }

        [DataMember(Order = 1)]
        public DownLoadStaus Status {
            get { return staus; }
            set {
                if (value != staus) {
                    staus = value;
                    // A status change also overwrites StatusMessage with the enum member's name,
                    // so a custom message set earlier is lost, and the StatusMessage notification
                    // is requested before the Status one.
                    StatusMessage = staus.ToString();
                    NotifyPropertyChanged("Status");
                }
            }

        }

        [DataMember]
        public string StatusMessage {
            get { return statusmessage; }
            set {
                if (value != statusmessage) {
                    statusmessage = value;
                    NotifyPropertyChanged("StatusMessage");
                }
            }

        }
        /// <summary>
        /// 已接收的数量
        /// </summary>
        [DataMember(Order = 2)]
        public long ReceivedBytes {
            get { return receivedbytes; }
            set {
                if (value != receivedbytes) {
                    receivedbytes = value;
                    NotifyPropertyChanged("ReceivedBytes");
                }
            }
        }
        /// <summary>
        /// 总共的字节数
        /// </summary>
        [DataMember(Order = 3)]
        public long TotolBytes {
            get { return totolbytes; }
            set {
                if (value != totolbytes) {
                    totolbytes = value;
                    NotifyPropertyChanged("TotolBytes");
                }
            }
        }

        [DataMember(Order = 4)]
        public string SavePath {
            get { return savepath; }
            set {
                if (value != savepath) {
                    savepath = value;
                    NotifyPropertyChanged("SavePath");
                }
            }
        }

        /// <summary>
        /// A plain auto-property with no notification; when it is non-empty the subclass downloads
        /// into this path and moves the file to SavePath on completion.
        /// </summary>
        [DataMember]
        public string BuffingPath { get; set; }


        [DataMember(Order = 6)]
        public int Progress {
            get { return progress; }
            set {
                if (value != progress) {
                    progress = value;
                    NotifyPropertyChanged("Progress");
                }
            }
        }

        [DataMember(Order = 7)]
        public virtual string Url {
            get { return url; }
            // There is no equality check here, so assigning the same URL again still raises a
            // notification.
            set {
                url = value;
                NotifyPropertyChanged("Url");
            }
        }

        [DataMember(Order = 8)]
        public string Name {
            get { return filename; }
            set {
                if (value != filename) {
                    filename = value;
                    NotifyPropertyChanged("Name");
                }
            }
        }



        public event PropertyChangedEventHandler PropertyChanged;



        #region Private&Protected Functions

        /// <summary>
        /// The null check on PropertyChanged runs inside the action passed to ExecuteOnUI, not at
        /// the moment the setter calls this method.
        /// </summary>
        protected void NotifyPropertyChanged(string propertyName) {
            AppUtil.ExecuteOnUI(() => {
                if (PropertyChanged != null) {
                    PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
                }
            });
            
            
            
        }

        #endregion
    }
}
