/*
 * Runs HTTP GET and form-POST requests on the thread pool through one shared HttpClient. The
 * public request methods only build a factory for the request message and hand it to Send. Send
 * sends the request, reads the whole body, sorts the outcome into an ErrorState and posts the
 * callback to the UI dispatcher.
 */
using System;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using ProjectBase.Event;

namespace ProjectBase.net
{
    /// <summary>
    /// Sends GET/POST requests and calls the callback exactly once per request, success or failure,
    /// on the UI dispatcher, with the sender given and
    /// CommonEventArgs(BaseEventKeys.RequstComplete, non-null HttpEngineResult).
    /// A status other than 2xx is a failure (ErrorState.HttpError).
    /// </summary>
    public class HttpEngine
    {
        /// <summary>
        /// One client serves every instance and request. A request running past 60 seconds is
        /// cancelled, which arrives as TaskCanceledException and so becomes ErrorState.Timeout.
        /// </summary>
        private static readonly HttpClient client = new HttpClient() { Timeout = TimeSpan.FromSeconds(60) };

        private bool downLoadMode;

        public HttpEngine()
        {
        }

        /// <summary>
        /// In download mode the body is handed over as HttpEngineResult.Stream instead of Data.
        /// </summary>
        public void DownLoadMode(bool on)
        {
            downLoadMode = on;
        }

        public void RequestServiceGet(Uri uri, Handler callback, object sender, HttpResult encoding)
        {
            Send(() => new HttpRequestMessage(HttpMethod.Get, uri), callback, sender, encoding);
        }

        /// <summary>
        /// Posts body as application/x-www-form-urlencoded, UTF-8.
        /// </summary>
        public void RequestServicePostStr(Uri uri, Handler callback, string body, object sender, HttpResult encoding)
        {
            Send(() =>
            {
                HttpRequestMessage message = new HttpRequestMessage(HttpMethod.Post, uri);
                message.Content = new StringContent(body ?? "", Encoding.UTF8, "application/x-www-form-urlencoded");
                return message;
            }, callback, sender, encoding);
        }

        private void Send(Func<HttpRequestMessage> create, Handler callback, object sender, HttpResult encoding)
        {
            // The mode is copied before the task starts, so the mode in force at call time decides
            // how this response is stored.
            bool download = downLoadMode;
            Task.Run(async () =>
            {
                HttpEngineResult result = new HttpEngineResult();
                try
                {
                    // The message is built inside the try, so any exception from building or
                    // sending it goes to the catch blocks and the callback instead of the caller.
                    using (HttpRequestMessage message = create())
                    using (HttpResponseMessage response = await client.SendAsync(message))
                    {
                        // The body is read even for a failing status and then discarded, so Data
                        // and Stream stay null on HttpError.
                        byte[] bytes = await response.Content.ReadAsByteArrayAsync();
                        if (!response.IsSuccessStatusCode)
                        {
                            result.ErrorState = ErrorState.HttpError;
                        }
                        else if (download)
                        {
                            result.Stream = new MemoryStream(bytes);
                        }
                        else
                        {
                            // Encoding.UTF8.GetString keeps a leading byte-order mark as U+FEFF,
                            // so TrimStart strips it (and any repeats) before the text reaches
                            // Data.
                            result.Data = Encoding.UTF8.GetString(bytes).TrimStart('\uFEFF');
                        }
                    }
                }
                catch (TaskCanceledException)
                {
                    // Cancellation, including the client's timeout, maps to Timeout. This clause
                    // must come before catch (Exception), which would otherwise take it.
                    result.ErrorState = ErrorState.Timeout;
                }
                catch (Exception)
                {
                    result.ErrorState = ErrorState.NetworkError;
                }
                if (callback != null)
                {
                    Deployment.Current.Dispatcher.BeginInvoke(() => callback(sender, new CommonEventArgs(BaseEventKeys.RequstComplete, result)));
                }
            });
        }
    }
}
