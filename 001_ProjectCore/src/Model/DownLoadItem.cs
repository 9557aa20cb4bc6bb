/*
 * Downloads one URL into an isolated-storage file and resumes from the bytes already on disk.
 * Start marks the item Downloading, raises DownloadStart and runs DoWork on a BackgroundWorker.
 * DoWork opens the file (LoadFile), requests the remaining byte range with retries (GetStream,
 * GetResponse), copies the body in 40 KB chunks (ReadStream) and closes both streams. Status
 * changes and counts reach ProgressChanged through ReportProgress, and a one-second timer turns
 * the byte delta into NetWorkSpeed. When the worker ends, Complete moves a finished buffer file to
 * SavePath and raises Stoped and Finished. Pause and Stop only request cancellation, which the
 * loops poll.
 */
using System;
using System.Xml.Serialization;
using System.Net;
using System.IO.IsolatedStorage;
using System.IO;
using System.ComponentModel;
using System.Threading;
using ProjectBase.Util;
using System.Runtime.Serialization;

namespace ProjectCore.Model {

	public delegate void DownloadEvent(DownLoadItem item);

	public delegate void DownloadFinished(string Id); //当指定的Id的下载完成的时候调用

	[DataContract]	
	public class DownLoadItem:BaseDownLoadItem {

		#region Private Member
		/// <summary>
		/// 缓冲数组的大小
		/// </summary>
		private const int buffsize = 1024 * 40;

		/// <summary>
		/// Calls Timer_Tick every second while downloading; Start arms it and every stop path
		/// disarms it with Timeout.Infinite.
		/// </summary>
		private Timer timer;

		private System.ComponentModel.BackgroundWorker bw;

		private IsolatedStorageFileStream fs;

		private Stream httpstream;

		private IsolatedStorageFile store;

		private HttpWebRequest request;

		private DateTime start;

		//上次下载的字节数
		private long LastByte;

		//是否是新的url地址
		private bool newurl;


		private String totolSize;

		private String currentSize;

		private String netWorkSpeed;

		#endregion

		public object UserState { get; set; }

		public bool ReDownload { get; set; }

		[DataMember]
		public String TotolSize {
			get { return totolSize; }
			set {
				if (value != totolSize) {
					totolSize = value;
					NotifyPropertyChanged("TotolSize");
				}
			}
		}
		[DataMember]
		public String CurrentSize {
			get { return currentSize; }
			set {
				if (value != currentSize) {
					currentSize = value;
					NotifyPropertyChanged("CurrentSize");
				}
			}
		}


		public String NetWorkSpeed {
			get { return netWorkSpeed; }
			set {
				if (value != netWorkSpeed) {
					netWorkSpeed = value;
					NotifyPropertyChanged("NetWorkSpeed");
				}
			}

		}

		[DataMember]
		public string DownloadCompleteData { get; set; }

		#region Public Override
		[DataMember]
		public override string Url {
			get { return url; }
			set {
				url = value;
				// This override raises no notification and only sets newurl, which releases the
				// wait at the top of GetResponse.
				newurl = true;
			}
		}

		#endregion

		#region Public Event
		/// <summary>
		/// 当停止下载的时候发生
		/// </summary>
		public event DownloadEvent Stoped;

		/// <summary>
		/// 当下载完成的时候
		/// </summary>
		public event DownloadFinished Finished;


		public event DownloadEvent DownloadStart;

		#endregion

		#region Constructor
		public DownLoadItem(string id, string url, string path, string name)
			: base() {
			Status = DownLoadStaus.Stop;
			Url = url;
			Id = id;
			SavePath = path;
			Name = name;
			newurl = true;
		}


		/// <summary>
		/// Leaves store, worker and timer null; Start calls Initialize when the worker is missing.
		/// </summary>
		public DownLoadItem():base() {
			
		}
		#endregion

		#region Public Functions

		#region Initialization


		~DownLoadItem() {
		}

		public void Initialize() {
			Initialize(IsolatedStorageFile.GetUserStoreForApplication());
		}

		/// <summary>
		/// Calling this again keeps the existing worker but replaces the store, and disposes the
		/// timer before creating a new one.
		/// </summary>
		public void Initialize(IsolatedStorageFile Storage) {
			// The worker and its handlers are wired only once, so repeated calls never attach
			// DoWork twice.
			if (bw == null) {
				bw = new System.ComponentModel.BackgroundWorker();
				bw.WorkerSupportsCancellation = true;
				bw.DoWork += new DoWorkEventHandler(DoWork);
				bw.ProgressChanged += new ProgressChangedEventHandler(ProgressChanged);
				bw.RunWorkerCompleted += new RunWorkerCompletedEventHandler(Complete);
				bw.WorkerReportsProgress = true;
			}
			store = Storage;
			newurl = true;
			if (timer != null) {
				timer.Dispose();
			}
			// The single-argument Timer constructor creates a disarmed timer; Start arms it.
			timer = new Timer(Timer_Tick);
		}

		#endregion

		#region DownLoad Function
		public void Start() {

			Status = DownLoadStaus.Downloading;
			if (bw == null) {
				Initialize();
			}
			// When DownloadStart has subscribers, newurl is cleared first, so GetResponse waits
			// until something assigns Url, Initialize runs, or cancellation is requested.
			if (DownloadStart != null) {
				newurl = false;
				DownloadStart(this);
			}
			// If a previous run is still busy, for example a Pause whose cancel has not been
			// observed yet, no second run starts, but the timer is rearmed anyway.
			if (!bw.IsBusy) {
				start = System.DateTime.Now;
				bw.RunWorkerAsync();
			}
			// Baseline for the first speed sample, so the first tick reports only bytes gained
			// after this point.
			LastByte = receivedbytes;
			//开启timer
			if (timer != null) {
				timer.Change(1000, 1000);
			}
		}

		public void Pause() {
			if (bw == null) {
				return;
			}
			//先关闭timer
			if (timer != null) {
				timer.Change(Timeout.Infinite, Timeout.Infinite);
			}
			// Cancellation is cooperative: DoWork's loops check CancellationPending, and DoWork
			// then sets Pause itself.
			if (bw.IsBusy) {
				bw.CancelAsync();
			}
			if (Status == DownLoadStaus.Downloading) {
				Status = DownLoadStaus.Pause;
			}
		}

		public void Resue() {
			Start();
		}

		/// <summary>
		/// Deletes the buffer and save files and zeroes the count without a notification, so
		/// LoadFile creates a fresh file and the Range header asks from byte 0.
		/// </summary>
		public void ReDownLoad() {
			DeleteFile();
			receivedbytes = 0;
			Start();
		}

		public void Stop() {
			if (timer != null) {
				timer.Change(Timeout.Infinite, Timeout.Infinite);
			}
			if (bw != null && bw.IsBusy) {
				bw.CancelAsync();
			}
			// This writes the field directly, so neither Status nor StatusMessage raises a
			// notification here.
			if (staus == DownLoadStaus.Downloading) {
				staus = DownLoadStaus.Stop;
			}
		}

		#endregion

		#region File与IsolatedStorage Functions

		/// <summary>
		/// 通过指定路径移动文件
		/// </summary>
		/// <param name="path"></param>
		/// <returns></returns>
		public bool MoveFile(string path) {
			return MoveFile(SavePath, path);
		}

		/// <summary>
		/// 通过指定源地址和目的地址移动文件
		/// </summary>
		/// <param name="Source"></param>
		/// <param name="Target"></param>
		/// <returns>如果有异常情况，或者操作不成功返回false，如果移动完成返回true</returns>
		public bool MoveFile(string Source, string Target) {
			if (store == null) {
				return false;
			}
			bool success = true;
			try {
				// Isolated storage paths use forward slashes, so backslashes are converted. An
				// existing target is deleted first, and a failed delete is ignored, leaving the
				// move to decide the result.
				if (store.FileExists(Target.Replace('\\', '/'))) {
					store.DeleteFile(Target.Replace('\\', '/'));
				}
			} catch (Exception) {
			}
			try {
				// success ends up true only if the move does not throw.
				store.MoveFile(Source.Replace('\\', '/'), Target.Replace('\\', '/'));
				success = true;
			} catch (Exception) {
				success = false;
			}
			return success;
		}

		/// <summary>
		/// 删除此条下载数据
		/// </summary>
		public void DeleteFile() {
			if (store == null) {
				store = IsolatedStorageFile.GetUserStoreForApplication();
			}
			// Each delete has its own try, so SavePath is deleted even if deleting BuffingPath
			// throws, e.g. when it is empty or the finished download already moved it.
			try {
				store.DeleteFile(BuffingPath.Replace('\\', '/'));
			} catch (Exception) {
			}
			try {
				store.DeleteFile(SavePath.Replace('\\', '/'));
			} catch (Exception) {
			}
		}

		#endregion

		/// <summary>
		/// Order: stop the timer, abort any pending request so GetResponse's polling completes,
		/// request cancellation, close the streams, then dispose the store.
		/// </summary>
		public void Close() {
			if (timer != null) {
				timer.Change(Timeout.Infinite, Timeout.Infinite);
			}
			if (request != null) {
				request.Abort();
			}
			if (bw != null && bw.IsBusy) {
				bw.CancelAsync();
			}
			CloseStream();
			if (store != null) {
				store.Dispose();
			}
		}

		#endregion


		#region Private Functions

		private void DoWork(object sender, DoWorkEventArgs e) {
			// Without a URL or save path the run fails at once, and nothing is sent through
			// ReportProgress on this path.
			if (Url == null || SavePath == null) {
										Status = DownLoadStaus.Failed;
				return;
			}
			Status = DownLoadStaus.Downloading;
			//通知下载状态改变
			bw.ReportProgress(-1, Status);
			//检测是否下载的发动已经完成，如果完成的话，直接返回。
			if (receivedbytes != 0 && totolbytes != 0 && receivedbytes >= totolbytes) {
				Status = DownLoadStaus.Finish;
				return;
			}

			//为此Item加载File流
			if (!LoadFile()) {
				//如果加载失败
				DownloadFaild();
				return;
			}

			//接收Response获得资源流
			if (!GetStream()) {
				//如果获取Response失败的话，就直接返回
				DownloadFaild();
				return;
			}

			if (httpstream == null) {
				DownloadFaild();
				return;
			}

			//开始读取资源流
			ReadStream();

			//关闭资源流
			CloseStream();

			//判断此次的下载是不是被暂停或取消
			if (bw.CancellationPending) {
				Status = DownLoadStaus.Pause;
				return;
			}

			// Finish needs a known total that the count has reached; a stall or a read error
			// leaves the count short and yields Failed.
			if (totolbytes > 0 && receivedbytes >= totolbytes) {
				Status = DownLoadStaus.Finish;
				bw.ReportProgress(-1, Status);
			}
				//判断是不是下载完成的，如果不是的话，就是下载失败
			else {
				Status = DownLoadStaus.Failed;
				bw.ReportProgress(-1, Status);
			}
		}

		private bool LoadFile() {
			try {
				// Writes go to BuffingPath when it is set, otherwise straight to SavePath.
				string path = (string.IsNullOrEmpty(BuffingPath) ? SavePath : BuffingPath).Replace('\\', '/');
				if (store.FileExists(path)) {
					fs = store.OpenFile(path, FileMode.Open, FileAccess.Write);
					// An existing file's length counts as bytes already received, so the next
					// request resumes right after them.
					receivedbytes = (int)fs.Length;
					fs.Seek(receivedbytes, SeekOrigin.Current);
				} else {
					fs = store.OpenFile(path, FileMode.OpenOrCreate, FileAccess.Write);
				}
				return true;
			} catch (Exception) {
				//如果发生IO异常的话，就关闭所有指针
				CloseStream();
				return false;
			}
		}

		private void DownloadFaild() {
			// Failures while cancellation is pending count as Pause rather than Failed.
			if (bw.CancellationPending) {
				Status = DownLoadStaus.Pause;
			} else {
				Status = DownLoadStaus.Failed;
			}
			bw.ReportProgress(-1, Status);
		}

		/// <summary>
		/// 获取资源流
		/// </summary>
		/// <returns>是否获取资源流成功</returns>
		private bool GetStream() {
			httpstream = null;
			HttpWebResponse response = null;
			string contentRange = null;
			try {
				//请求网络资源
				response = GetResponse();
				if (response == null) {
					return false;
				}
				// A 200 answer ignored the Range header and carries the whole file, so the partial
				// data already written is dropped and writing starts again at the first byte.
				if (response.StatusCode == HttpStatusCode.OK && receivedbytes > 0) {
					receivedbytes = 0;
					fs.SetLength(0);
				}
				// A 206 answer carries the range and the full size in Content-Range; without that
				// header the size comes from ContentLength.
				contentRange = response.Headers[HttpRequestHeader.ContentRange];
				//向服务器请求整个资源的大小
				if (contentRange == null) {
					//如果远程服务器不支持分段传输的话，就直接设置为远程资源的大小
					if (response.ContentLength != 0) {
						// A ContentLength of 0 ends the attempt as a failure.
						totolbytes = (int)response.ContentLength;
					} else {
						response.Close();
						return false;
					}
				} else {
					//截取反斜杠后面的文件大小字
					int i = contentRange.LastIndexOf('/');
					// The total follows the last slash, e.g. "bytes 100-999/1000" gives s = "1000"
					// and totolbytes = 1000; a total of 0 fails the attempt.
					string s = contentRange.Substring(i + 1);
					totolbytes = int.Parse(s);
					if (totolbytes == 0) {
						response.Close();
						return false;
					}
				}
				httpstream = response.GetResponseStream();
				//通知UI界面现在文件的真正大小。
				bw.ReportProgress(0);
				return true;
			} catch (Exception) {
				CloseStream();
				if (response != null) {
					response.Close();
				}
				return false;
			}
		}

		/// <summary>
		/// This callback is empty because GetResponse polls IAsyncResult.IsCompleted instead.
		/// </summary>
		private void CallBack(IAsyncResult result) { }

		/// <summary>
		/// 获取网络资源
		/// </summary>
		/// <returns>如果发生异常，则返回Null，如果获取数据成功，则返回有效的HttpWebResponse</returns>
		private HttpWebResponse GetResponse() {
			try {
				IAsyncResult iar = null;
				DateTime startedTime;
				DateTime endTime;
				TimeSpan totalTime;
				HttpStatusCode status = HttpStatusCode.NotFound;
				HttpWebResponse response = null;
				startedTime = new DateTime(DateTime.Now.Ticks);
				endTime = DateTime.Now;
				// Blocks in 10 ms steps while newurl is false, which happens only after Start
				// cleared it for DownloadStart subscribers.
				while (!newurl && !bw.CancellationPending) {
					Thread.Sleep(10);
				}
				do {
					// Each attempt builds a new request for the bytes from receivedbytes onward,
					// e.g. "bytes=4096-" after 4096 bytes.
					request = (HttpWebRequest)WebRequest.Create(Url);
					//请求指定范围内的资源
					request.Headers[HttpRequestHeader.Range] = "bytes=" + receivedbytes + "-";
					//根据服务器返回的时间检测超时
					iar = request.BeginGetResponse(new AsyncCallback(CallBack), null);
					DateTime startedDateTime = new DateTime(DateTime.Now.Ticks);
					DateTime currentDateTime = DateTime.Now;
					// Polls every 10 ms; after 30 seconds the request is aborted, which completes
					// the call so that EndGetResponse throws and the attempt counts as failed.
					while (!iar.IsCompleted && !bw.CancellationPending) {
						currentDateTime = DateTime.Now;
						TimeSpan tp = currentDateTime - startedDateTime;
						//针对放弃开启连接操作
						if (tp.TotalSeconds > 30) {
							request.Abort();
						}
						Thread.Sleep(10);
					}
					try {
						// Any status other than 200 or 206, or an exception such as a WebException
						// for an error code, leads to another attempt.
						response = request.EndGetResponse(iar) as HttpWebResponse;
						status = response.StatusCode;
						if (status == HttpStatusCode.OK || status == HttpStatusCode.PartialContent) {
							break;
						}
					} catch (Exception) {
					}
					endTime = DateTime.Now;
					totalTime = endTime - startedTime;
					// Retrying stops after 90 seconds measured from the first attempt, not from
					// each attempt.
					if (totalTime.TotalSeconds > 90) {

						return null;
					}
					Thread.Sleep(10);
				}
				while (!(status == HttpStatusCode.OK || status == HttpStatusCode.PartialContent) && !bw.CancellationPending);
				// On cancellation the last response is returned as it is, which may be null or
				// unsuccessful.
				return response;
			} catch (Exception) {
				return null;
			}
		}

		/// <summary>
		/// 读取资源流，将资源写入到文件
		/// </summary>
		private void ReadStream() {
			if (httpstream == null || fs == null) {
				return;
			}
			DateTime startedDateTime = DateTime.Now;
			DateTime currentTime = DateTime.Now;
			byte[] buffer = new byte[buffsize];
			int nAmount = 0;
			// Each pass reads up to 40 KB, appends it to the file and reports progress; a read of
			// 0 bytes does not end the loop by itself.
			while (receivedbytes < totolbytes && !bw.CancellationPending) {
				try {
					Array.Clear(buffer, 0, buffsize);
					nAmount = httpstream.Read(buffer, 0, buffsize);
					receivedbytes += nAmount;
					fs.Write(buffer, 0, nAmount);
					bw.ReportProgress(0);
					//如果读取的字节数为0,检测本次有没有读取的字节数，如果没有的话，就报告异常，退出
					//如果大于0的话，重新设置开始时间。并且防止网络下载进度下载完的问题。
					if (nAmount == 0) {
						currentTime = DateTime.Now;
						TimeSpan tp = currentTime - startedDateTime;
						// The loop breaks only after 180 seconds with no data, and the short count
						// then makes DoWork report Failed.
						if (tp.TotalSeconds > 180) {

							break;
						}
					} else {
						startedDateTime = DateTime.Now;
					}
					Thread.Sleep(10);
				} catch (Exception) {
					// A read or write exception closes both streams and ends the loop; DoWork's
					// later CloseStream call then finds both null.
					CloseStream();
					break;
				}
			}
		}

		/// <summary>
		/// 关闭资源流和文件流
		/// </summary>
		private void CloseStream() {
			// This also disarms the timer, so every path that closes the streams stops speed
			// updates.
			if (timer != null) {
				timer.Change(Timeout.Infinite, Timeout.Infinite);
			}
			if (fs != null) {
				fs.Close();
				fs.Dispose();
				fs = null;
			}
			if (httpstream != null) {
				httpstream.Close();
				httpstream.Dispose();
				httpstream = null;
			}
		}

		/// <summary>
		/// 当下载完成或中断的时候调用
		/// </summary>
		private void Complete(object sender,
			RunWorkerCompletedEventArgs e) {
			// Closes again because DoWork can return early with the file still open, e.g. when
			// GetResponse returns null.
			CloseStream();
			NetWorkSpeed = "0B/s";
			try {
				if (Stoped != null) {
					Stoped(this);
				}
				// Only a finished download that has a buffer file is moved to SavePath and stamped
				// with the completion time.
				if (Status == DownLoadStaus.Finish && !string.IsNullOrEmpty(BuffingPath)) {
					MoveFile(BuffingPath, SavePath);
					DownloadCompleteData = DateTime.Now.ToString();
				}
				// Finished is skipped when the run ended through cancellation, and handler
				// exceptions are swallowed.
				if (!bw.CancellationPending && Finished != null) {
					Finished(Id);
				}
			} catch (Exception) { }
		}

		private void ProgressChanged(object sender,
			ProgressChangedEventArgs e) {
			try {
				// Integer math on longs, e.g. 512000 of 2048000 bytes gives 25; an unknown total
				// gives 0, and results outside 0 to 100 become 100.
				Progress = totolbytes == 0 ? 0 : (int)(100 * receivedbytes / totolbytes);
				if (Progress < 0 || Progress > 100) {
					Progress = 100;
				}
				TotolSize = ConvertHelper.GetSize(totolbytes);
				CurrentSize = ConvertHelper.GetSize(receivedbytes);
			} catch { }

		}



		/// <summary>
		/// 每秒钟计算有多少字节
		/// </summary>
		/// <param name="state"></param>
		private void Timer_Tick(object state) {
			// Bytes gained since the last tick, e.g. 51200 - 10240 = 40960, formatted by
			// ConvertHelper.GetSize with "/s" appended.
			NetWorkSpeed = ConvertHelper.GetSize(receivedbytes - LastByte) + "/s";
			LastByte = receivedbytes;
		}

		#endregion
	}
}
