/*
 * Represents one multipart HTTP upload and exposes its progress and state for binding. The
 * constructor stores the URL, file name, source stream and optional form fields and sets Stop;
 * Start makes sure an HttpWebRequest exists, sets Uploading, then on a new BackgroundWorker builds
 * the entire body in memStream. RequestStreamCallback copies that buffer into the request stream
 * and asks for the response, and ResponseCallback sets Finish and passes the reply text to
 * Finished, or sets Failed. The request, memStream and uploadstream fields are shared between the
 * worker thread and these callbacks, and the notifying setters raise only when the value changes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Net;
using System.Runtime.Serialization;
using System.Text;
using System.Windows;
using ProjectBase.Util;
using ProjectCore.Config;

namespace ProjectCore.Model
{
    /// <summary>
    /// 状态
    /// </summary>
    public enum UpLoadStaus
    {
        /// <summary>
        /// Members carry explicit values starting at 1, so a fresh field's default of 0 matches
        /// none of them; the constructor sets Stop.
        /// </summary>
        Failed=5,
        Starting = 1,
        Uploading = 2,
        Finish = 3,
        Stop =4,
    }

    [DataContract]
    public class UploadItem : INotifyPropertyChanged
    {
        [DataMember(Order = 0)]
        public string Id { get; set; }
        private HttpWebRequest request;
        private Stream uploadstream;
        private BackgroundWorker bw;
        private string boundary;
        private Stream memStream;

        /// <summary>
        /// Volatile so a read on one thread sees the latest write from another.
        /// </summary>
        protected volatile int sendbytes;
        /// <summary>
        /// 状态
        /// </summary>
        [DataMember(Order=1)]
        public UpLoadStaus Status
        {
            get { return staus; }
            set
            {
                // Notifies only on a real change, and also sets StatusMessage to the member name,
                // so setting Failed makes StatusMessage "Failed" and raises StatusMessage and then
                // Status.
                if (value != staus)
                {
                    staus = value;
                    StatusMessage = staus.ToString();
                    NotifyPropertyChanged("Status");
                }
            }
        }
        
        protected volatile int totolbytes;
        /// <summary>
        /// Like Parameter and UploadStreamParameterName it has no Order, so the data contract
        /// serializer writes it among the unordered members, alphabetically, before the ordered
        /// ones.
        /// </summary>
        [DataMember]
        public string StatusMessage
        {
            get { return statusmessage; }
            set
            {
                if (value != statusmessage)
                {
                    statusmessage = value;
                    NotifyPropertyChanged("StatusMessage");
                }
            }
        }
        /// <summary>
        /// 发送进度
        /// </summary>
        [DataMember(Order = 2)]
        public int SendBytes
        {
            get { return sendbytes; }
            set
            {
                if (value != sendbytes)
                {
                    sendbytes = value;
                    NotifyPropertyChanged("SendBytes");
                }
            }
        }

        /// <summary>
        /// 总字节
        /// </summary>
        [DataMember(Order = 3)]
        public int TotolBytes
        {
            get { return totolbytes; }
            set
            {
                if (value != totolbytes)
                {
                    totolbytes = value;
                    NotifyPropertyChanged("TotolBytes");
                }
            }
        }

        
        protected volatile int average_rate;


        [DataMember(Order = 5)]
        public int Average
        {
            get { return average_rate; }
            set
            {
                if (value != average_rate)
                {
                    average_rate = value;
                    NotifyPropertyChanged("Average");
                }
            }
        }

        protected volatile int progress;
        /// <summary>
        /// 文件名
        /// </summary>
        [DataMember(Order = 4)]
        public string FileName { get; set; }

        /// <summary>
        /// 进度条
        /// </summary>
        [DataMember(Order = 6)]
        public int Progress
        {
            get { return progress; }
            set
            {
                if (value != progress)
                {
                    progress = value;
                    NotifyPropertyChanged("Progress");
                }
            }
        }

        /// <summary>
        /// 上传地址
        /// </summary>
        [DataMember(Order = 7)]
        public string Url { get; set; }

        /// <summary>
        /// Each pair becomes its own form field, written ahead of the file part; null means no
        /// fields.
        /// </summary>
        [DataMember]
        public Dictionary<string, string> Parameter { get; set; }

        /// <summary>
        /// Start names the file part with CoreConfig.UploadStreamParameterName, not with this
        /// property.
        /// </summary>
        [DataMember]
        public string UploadStreamParameterName { get; set; }

        protected volatile UpLoadStaus staus;

        protected volatile string statusmessage;

        #region 实现上传
        /// <summary>
        /// 停止事件
        /// </summary>
        public event UpLoadStop Stoped;
        /// <summary>
        /// 上传完成事件
        /// </summary>
        public event UpLoadFinished Finished;
        #endregion
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// 通知更新
        /// </summary>
        /// <param name="propertyName"></param>
        protected void NotifyPropertyChanged(string propertyName)
        {
            // The null check runs inside the delegate given to AppUtil.ExecuteOnUI, so subscribers
            // are read when that delegate runs.
            AppUtil.ExecuteOnUI(() =>
                {
                    if (PropertyChanged != null)
                    {
                        PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
                    }
                });

        }

        /// <summary>
        /// 构建
        /// </summary>
        /// <param name="url"></param>
        /// <param name="filename"></param>
        /// <param name="stream"></param>
        /// <param name="parameter"></param>
        public UploadItem( string url, string filename,   Stream stream, Dictionary<string, string> parameter = null)
        {
            Url = url;

            FileName = filename;

            uploadstream = stream;

            Parameter = parameter;

            // The field starts at 0, which is no member, so this assignment counts as a change and
            // raises StatusMessage and Status.
            Status = UpLoadStaus.Stop;
        }
        /// <summary>
        /// 初始化
        /// </summary>
        public void Initialize()
        {
            // Boundary from the current tick count in hex; Start builds its own local boundary the
            // same way, and that one is what the body and Content-Type carry.
            boundary = "----------------------------" + DateTime.Now.Ticks.ToString("x");
            // The worker is created and wired only once, on the first call.
            if (bw == null)
            {
                bw = new BackgroundWorker();
                bw.WorkerSupportsCancellation = true;
                bw.DoWork += new DoWorkEventHandler(DoWork);
                bw.ProgressChanged += new ProgressChangedEventHandler(ProgressChanged);
                bw.RunWorkerCompleted += new RunWorkerCompletedEventHandler(Complete);
                bw.WorkerReportsProgress = true;
            }

            // A failure in WebRequest.Create is swallowed and leaves request null.
            try
            {
                if (request == null)
                {
                    // Created only while request is null, so later calls keep the same request
                    // object.
                    request = WebRequest.Create(Url) as HttpWebRequest;
                    request.Method = "POST";
                }
            }
            catch (Exception e)
            {

            }
        }
        /// <summary>
        /// 开始
        /// </summary>
        public virtual void Start()
        {
            if (request == null)
                Initialize();

            // Set before the worker runs, so the queue sees this item as uploading at once.
            Status = UpLoadStaus.Uploading;

            // A new worker per call, separate from the field bw that Initialize sets up.
            BackgroundWorker bw = new BackgroundWorker();

            bw.DoWork += (s, e) =>
                {
                    try
                    {
                        string boundary = "----------------------------" + DateTime.Now.Ticks.ToString("x");

                        request.ContentType = "multipart/form-data; boundary=" + boundary;

                        // Held in a field so RequestStreamCallback, on another thread, can send it
                        // later.
                        memStream = new MemoryStream();
                        var boundarybytes = Encoding.UTF8.GetBytes("\r\n--" + boundary + "\r\n");
                        // Each form field is CRLF, the delimiter, a disposition line and a blank
                        // line before the value. Example with boundary B and {uid: 7}:
                        // "\r\n--B\r\nContent-Disposition: form-data; name="uid";\r\n\r\n7".
                        var formitembaseformat = "\r\n--" + boundary + "\r\nContent-Disposition: form-data; name=\"{0}\";\r\n\r\n{1}";
                        if (Parameter != null)
                        {
                            foreach (var item in Parameter)
                            {
                                var formitem = string.Format(formitembaseformat, item.Key, item.Value);
                                var formitembytes = Encoding.UTF8.GetBytes(formitem);
                                memStream.Write(formitembytes, 0, formitembytes.Length);
                            }
                        }

                        //请求头部信息 
                        memStream.Write(boundarybytes, 0, boundarybytes.Length);
                        // The delimiter written just before ends the last field; this header
                        // starts the file part, carrying FileName and the octet-stream type.
                        var headerTemplate = "Content-Disposition: form-data; name=\"{0}\";filename=\"{1}\"\r\nContent-Type: application/octet-stream\r\n\r\n";
                        var header = string.Format(headerTemplate, CoreConfig.UploadStreamParameterName, FileName);
                        var headerbytes = Encoding.UTF8.GetBytes(header);
                        memStream.Write(headerbytes, 0, headerbytes.Length);

                        // Copies the source in 1024-byte reads until Read returns 0, so the whole
                        // file is held in memory; a 2500-byte file, on a stream that fills each
                        // read, takes reads of 1024, 1024 and 452 bytes.
                        byte[] buffer = new byte[1024];

                        int bytesRead = 0;

                        while ((bytesRead = uploadstream.Read(buffer, 0, buffer.Length)) != 0)
                        {
                            memStream.Write(buffer, 0, bytesRead);
                        }
                        // The item closes the stream it was given once it is copied.
                        uploadstream.Close();
                        // The body ends with the closing delimiter, the boundary followed by "--".
                        var trailerbytes = Encoding.UTF8.GetBytes("\r\n--" + boundary + "--\r\n");
                        memStream.Write(trailerbytes, 0, trailerbytes.Length);

                        // Sending starts asynchronously with the request as state; the worker's
                        // DoWork returns right after, so the outcome comes through the callbacks,
                        // not the worker.
                        request.BeginGetRequestStream(new AsyncCallback(RequestStreamCallback), request);
                    }
                    catch (Exception ex)
                    {
                        // Any exception while building the body, including a null request or
                        // stream, ends as Failed and raises only Stoped.
                        Status = UpLoadStaus.Failed;
                        if (Stoped != null)
                            Stoped(this);
                    }
                };

            bw.RunWorkerAsync();
        }
        /// <summary>
        /// 暂停
        /// </summary>
        public virtual void Pause()
        {

        }

        /// <summary>
        /// 续传
        /// </summary>
        public virtual void Resue()
        {

        }
        /// <summary>
        /// 重新下载
        /// </summary>
        public virtual void ReDownLoad()
        {

        }
        /// <summary>
        /// 停止
        /// </summary>
        public virtual void Stop()
        {

        }
        private void DoWork(object sender, DoWorkEventArgs e)
        {
        }

        private void ProgressChanged(object sender, ProgressChangedEventArgs e)
        {

        }

        private void Complete(object sender, RunWorkerCompletedEventArgs e)
        {

        }
        /// <summary>
        /// Runs when the request stream is ready: writes the whole prepared body in one call,
        /// closes the stream, then asks for the response.
        /// </summary>
        private void RequestStreamCallback(IAsyncResult result)
        {

            var httpRequest = result.AsyncState as HttpWebRequest;

            Stream stream = null;
            try
            {
                stream = httpRequest.EndGetRequestStream(result);

                // Rewinds first, since writing left Position at the end and Read would otherwise
                // return no bytes.
                memStream.Position = 0;

                var buffer = new byte[memStream.Length];

                memStream.Read(buffer, 0, buffer.Length);

                memStream.Close();

                stream.Write(buffer, 0, buffer.Length);

                stream.Flush();

                stream.Close();


                httpRequest.BeginGetResponse(new AsyncCallback(ResponseCallback), httpRequest);
            }
            catch (Exception)
            {
                // A connection that fails while the body is sent ends the upload as Failed, as a
                // failed reply does.
                if (stream != null)
                    stream.Close();
                Status = UpLoadStaus.Failed;
                if (Stoped != null)
                    Stoped(this);
            }
        }
        /// <summary>
        /// EndGetResponse throws WebException for HTTP error statuses, so those end in the catch as
        /// Failed. On success, Status becomes Finish before Finished receives the reply text.
        /// </summary>
        private void ResponseCallback(IAsyncResult result)
        {
            try
            {
                var httpRequest = result.AsyncState as HttpWebRequest;

                HttpWebResponse webResponse = httpRequest.EndGetResponse(result) as HttpWebResponse;

                if (webResponse != null)
                {
                    Status = UpLoadStaus.Finish;
                    var responseStream = webResponse.GetResponseStream();
                    using (var sr = new StreamReader(responseStream))
                    {
                        var content = sr.ReadToEnd();
                        if (Finished != null)
                            Finished(this,content);
                    }
                }
                else
                    Status = UpLoadStaus.Failed;

            }
            catch (Exception e)
            {
                Status = UpLoadStaus.Failed;
                e.ToString();
            }
            // Raised after both outcomes, so a finished upload raises Finished and then Stoped,
            // and a failed one only Stoped.
            if (Stoped != null)
                Stoped(this);
        }
      
    }
}
