using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Threading;

namespace ProjectBase.Util
{
    public static class AppUtil
    {
        /// <summary>
        /// On the UI thread the action runs inline; otherwise it is queued on the UI dispatcher.
        /// </summary>
        public static void ExecuteOnUI(Action action)
        {
            if (action == null)
            {
                return;
            }
            Dispatcher dispatcher = Deployment.Current.Dispatcher;
            if (dispatcher.CheckAccess())
            {
                action();
                return;
            }
            dispatcher.BeginInvoke(action);
        }

        /// <summary>
        /// The worker thread only queues the action back to the UI thread, so the action itself
        /// runs on the UI thread.
        /// </summary>
        public static void RunBackgroundWorker(Action action)
        {
            if (action == null)
            {
                return;
            }
            BackgroundWorker worker = new BackgroundWorker();
            worker.DoWork += (s, e) => ExecuteOnUI(action);
            worker.RunWorkerAsync();
        }

        /// <summary>
        /// Runs work on a background thread. An exception of work is swallowed.
        /// </summary>
        public static void BackgroundAsyn(Action work)
        {
            BackgroundAsyn(work, null);
        }

        /// <summary>
        /// Runs work on a background thread, then completed on the UI thread (also after an
        /// exception of work, which is passed in RunWorkerCompletedEventArgs.Error).
        /// </summary>
        public static void BackgroundAsyn(Action work, RunWorkerCompletedEventHandler completed)
        {
            if (work == null)
            {
                return;
            }
            BackgroundWorker worker = new BackgroundWorker();
            worker.DoWork += (s, e) => work();
            if (completed != null)
            {
                worker.RunWorkerCompleted += (s, e) => ExecuteOnUI(() => completed(s, e));
            }
            worker.RunWorkerAsync();
        }
    }
}
