// Stand-in for Silverlight's UI dispatcher and DispatcherTimer: one queue that the host pumps.
using System;
using System.Collections.Generic;
using System.Threading;

namespace System.Windows.Threading
{
    public class Dispatcher
    {
        internal static readonly Dispatcher Ui = new Dispatcher();

        private readonly Queue<Action> queue = new Queue<Action>();
        internal readonly List<DispatcherTimer> Timers = new List<DispatcherTimer>();

        public void BeginInvoke(Action a)
        {
            lock (queue) queue.Enqueue(a);
        }

        /// <summary>A new run of the app starts with no queued work and no timers.</summary>
        internal void Clear()
        {
            lock (queue) queue.Clear();
            Timers.Clear();
        }

        /// <summary>Runs the queued work, and the work it queues, until the queue is empty; work that
        /// keeps queueing itself (a page that reopens itself forever) stops after 1000 rounds.</summary>
        public void RunQueued()
        {
            for (int round = 0; ; round++)
            {
                Action a;
                lock (queue)
                {
                    if (queue.Count == 0) return;
                    if (round == 1000) throw new InvalidOperationException("queued work still queueing after 1000 rounds");
                    a = queue.Dequeue();
                }
                a();
            }
        }

        /// <summary>Runs queued work and the timers that fall due for the given time.</summary>
        public void Run(int milliseconds)
        {
            DateTime end = DateTime.UtcNow.AddMilliseconds(milliseconds);
            do
            {
                RunQueued();
                foreach (DispatcherTimer t in Timers.ToArray())
                {
                    if (t.IsEnabled && DateTime.UtcNow >= t.Due) t.Fire();
                }
                RunQueued();
                Thread.Sleep(5);
            } while (DateTime.UtcNow < end);
        }
    }

    public class DispatcherTimer
    {
        internal DateTime Due;

        public TimeSpan Interval { get; set; }
        public bool IsEnabled { get; private set; }

        public event EventHandler Tick;

        public void Start()
        {
            if (!Dispatcher.Ui.Timers.Contains(this)) Dispatcher.Ui.Timers.Add(this);
            Due = DateTime.UtcNow + Interval;
            IsEnabled = true;
        }

        public void Stop()
        {
            IsEnabled = false;
            Dispatcher.Ui.Timers.Remove(this);
        }

        internal void Fire()
        {
            Due = DateTime.UtcNow + Interval;
            if (Tick != null) Tick(this, EventArgs.Empty);
        }
    }

    /// <summary>Brings work that .NET posts back (WebClient's completion) onto the UI queue.</summary>
    public class DispatcherSynchronizationContext : SynchronizationContext
    {
        public override void Post(SendOrPostCallback d, object state)
        {
            Dispatcher.Ui.BeginInvoke(() => d(state));
        }

        public override void Send(SendOrPostCallback d, object state)
        {
            d(state);
        }

        public override SynchronizationContext CreateCopy()
        {
            return this;
        }
    }
}
