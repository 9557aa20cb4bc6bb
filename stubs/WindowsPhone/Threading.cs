// Stand-in for the Windows Phone (Silverlight) platform: System.Windows.Threading (UI dispatcher and timer).
using System;
using System.Collections.Generic;
using System.Runtime.ExceptionServices;
using System.Threading;

namespace System.Windows.Threading
{
    /// <summary>
    /// The one UI dispatcher: a background thread, started on first use, that runs queued actions in order.
    /// </summary>
    public class Dispatcher
    {
        private static readonly object createLock = new object();
        private static Dispatcher ui;

        private readonly Queue<Action> queue = new Queue<Action>();
        private readonly Thread thread;

        /// <summary>Last exception thrown by a BeginInvoke'd action or a timer tick (also written to Console.Error).</summary>
        public static Exception LastException { get; set; }

        internal static Dispatcher UI
        {
            get
            {
                lock (createLock)
                {
                    if (ui == null)
                    {
                        ui = new Dispatcher();
                    }
                    return ui;
                }
            }
        }

        private Dispatcher()
        {
            thread = new Thread(Run);
            thread.IsBackground = true;
            thread.Name = "UI thread (stand-in)";
            thread.Start();
        }

        public bool CheckAccess()
        {
            return Thread.CurrentThread == thread;
        }

        public DispatcherOperation BeginInvoke(Action a)
        {
            Enqueue(a);
            return new DispatcherOperation();
        }

        public DispatcherOperation BeginInvoke(Delegate d, params object[] args)
        {
            Enqueue(() => d.DynamicInvoke(args));
            return new DispatcherOperation();
        }

        /// <summary>
        /// Runs the action on the UI thread and waits for it (inline when already there); the action's exception is rethrown to the caller.
        /// Since the queue is FIFO, Invoke(() => { }) also waits for everything queued before it.
        /// </summary>
        public void Invoke(Action a)
        {
            if (CheckAccess())
            {
                a();
                return;
            }
            Exception error = null;
            using (ManualResetEventSlim done = new ManualResetEventSlim(false))
            {
                Enqueue(() =>
                {
                    try { a(); }
                    catch (Exception ex) { error = ex; }
                    finally { done.Set(); }
                });
                done.Wait();
            }
            if (error != null)
            {
                ExceptionDispatchInfo.Capture(error).Throw();
            }
        }

        private void Enqueue(Action a)
        {
            if (a == null) throw new ArgumentNullException("a");
            lock (queue)
            {
                queue.Enqueue(a);
                Monitor.Pulse(queue);
            }
        }

        private void Run()
        {
            while (true)
            {
                Action next;
                lock (queue)
                {
                    while (queue.Count == 0)
                    {
                        Monitor.Wait(queue);
                    }
                    next = queue.Dequeue();
                }
                try
                {
                    next();
                }
                catch (Exception ex)
                {
                    if (ex is System.Reflection.TargetInvocationException && ex.InnerException != null)
                    {
                        ex = ex.InnerException;
                    }
                    LastException = ex;
                    Console.Error.WriteLine("[UI thread] unhandled exception: " + ex);
                }
            }
        }
    }

    public class DispatcherOperation
    {
    }

    /// <summary>Ticks on the UI thread every Interval while enabled.</summary>
    public class DispatcherTimer
    {
        // Running timers stay reachable, as the dispatcher keeps them in Silverlight.
        private static readonly HashSet<DispatcherTimer> running = new HashSet<DispatcherTimer>();

        private Timer timer;
        private int generation;

        public TimeSpan Interval { get; set; }
        public bool IsEnabled { get; private set; }
        public event EventHandler Tick;

        public void Start()
        {
            lock (this)
            {
                StopTimer();
                IsEnabled = true;
                int gen = ++generation;
                long ms = Math.Max(1L, (long)Interval.TotalMilliseconds);
                timer = new Timer(s => Dispatcher.UI.BeginInvoke(() => OnTick(gen)), null, ms, ms);
                lock (running) running.Add(this);
            }
        }

        public void Stop()
        {
            lock (this)
            {
                StopTimer();
                IsEnabled = false;
                generation++;
                lock (running) running.Remove(this);
            }
        }

        private void StopTimer()
        {
            if (timer != null)
            {
                timer.Dispose();
                timer = null;
            }
        }

        private void OnTick(int gen)
        {
            lock (this)
            {
                if (!IsEnabled || gen != generation) return;
            }
            EventHandler h = Tick;
            if (h != null) h(this, EventArgs.Empty);
        }
    }
}
