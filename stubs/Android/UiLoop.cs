// Stand-in for Android (not the real Mono.Android): the device's one UI thread (its message queue) and how it knows that nothing is pending.
using System;
using System.Collections.Generic;
using System.Threading;

namespace Android.StandIn
{
    /// <summary>
    /// The UI thread with its SynchronizationContext. Pending work is: queued messages, the one
    /// running, a layout pass after them, async void methods not yet finished, and threads or
    /// thread-pool work started from app code (followed through the execution context they inherit).
    /// </summary>
    internal sealed class UiLoop : SynchronizationContext
    {
        sealed class Session
        {
            public int ops, busy;
        }

        static UiLoop instance;
        static readonly AsyncLocal<Session> flow = new AsyncLocal<Session>(OnFlowChanged);

        readonly object sync = new object();
        readonly Queue<(SendOrPostCallback callback, object state)> queue = new Queue<(SendOrPostCallback, object)>();
        readonly Thread thread;
        readonly Action layout;
        readonly Action<Exception> crash;
        Session session = new Session();
        bool executing, layoutDirty;
        long activity;

        internal UiLoop(Action layout, Action<Exception> crash)
        {
            this.layout = layout;
            this.crash = crash;
            instance = this;
            thread = new Thread(Run) { IsBackground = true, Name = "android-ui" };
            thread.Start();
        }

        internal bool IsUiThread => Thread.CurrentThread == thread;

        /// <summary>Forgets all pending work; work of earlier sessions is no longer waited for.</summary>
        internal void NewSession()
        {
            var s = new Session();
            lock (sync)
            {
                queue.Clear();
                session = s;
                queue.Enqueue((_ => flow.Value = s, null));
                activity++;
                Monitor.PulseAll(sync);
            }
        }

        public override void Post(SendOrPostCallback d, object state)
        {
            lock (sync)
            {
                queue.Enqueue((d, state));
                activity++;
                Monitor.PulseAll(sync);
            }
        }

        public override void Send(SendOrPostCallback d, object state) => Invoke(() => { d(state); return 0; }, Timeout.InfiniteTimeSpan);

        /// <summary>
        /// Returns this same context, unlike the base SynchronizationContext, whose CreateCopy
        /// gives a new plain context that posts to the thread pool; a copy taken here still posts
        /// to the UI thread.
        /// </summary>
        public override SynchronizationContext CreateCopy() => this;

        /// <summary>
        /// The base SynchronizationContext does nothing here. This override counts each started
        /// operation, such as an unfinished async void method, in the current flow's session, or in
        /// the loop's session when no flow is set. While that count is above zero, Busy stays true
        /// and WaitIdle keeps waiting.
        /// </summary>
        public override void OperationStarted()
        {
            lock (sync) { (flow.Value ?? session).ops++; activity++; }
        }

        public override void OperationCompleted()
        {
            lock (sync) { (flow.Value ?? session).ops--; activity++; Monitor.PulseAll(sync); }
        }

        static void OnFlowChanged(AsyncLocalValueChangedArgs<Session> change)
        {
            var loop = instance;
            if (!change.ThreadContextChanged || loop == null || loop.IsUiThread || change.PreviousValue == change.CurrentValue) return;
            lock (loop.sync)
            {
                if (change.PreviousValue != null) change.PreviousValue.busy--;
                if (change.CurrentValue != null) change.CurrentValue.busy++;
                loop.activity++;
                Monitor.PulseAll(loop.sync);
            }
        }

        void Run()
        {
            SetSynchronizationContext(this);
            while (true)
            {
                (SendOrPostCallback callback, object state) item = default;
                bool isLayout = false;
                lock (sync)
                {
                    while (queue.Count == 0 && !layoutDirty) Monitor.Wait(sync);
                    if (queue.Count > 0) item = queue.Dequeue();
                    else { isLayout = true; layoutDirty = false; }
                    executing = true;
                }
                try
                {
                    if (isLayout) layout(); else item.callback(item.state);
                }
                catch (Exception e)
                {
                    crash(e);
                }
                finally
                {
                    lock (sync)
                    {
                        executing = false;
                        if (!isLayout) layoutDirty = true;
                        activity++;
                        Monitor.PulseAll(sync);
                    }
                }
            }
        }

        bool Busy => queue.Count > 0 || executing || layoutDirty || session.ops > 0 || session.busy > 0
                     || ThreadPool.PendingWorkItemCount > 0;

        /// <summary>Waits until nothing is pending (and stays so for a moment); false on timeout.</summary>
        internal bool WaitIdle(TimeSpan timeout)
        {
            var deadline = DateTime.UtcNow + timeout;
            lock (sync)
            {
                while (true)
                {
                    if (!Busy)
                    {
                        long seen = activity;
                        Monitor.Wait(sync, 30);
                        if (!Busy && activity == seen) return true;
                    }
                    else if (DateTime.UtcNow > deadline) return false;
                    else Monitor.Wait(sync, 20);
                }
            }
        }

        /// <summary>Runs f on the UI thread and returns its result (exceptions are passed on).</summary>
        internal T Invoke<T>(Func<T> f, TimeSpan timeout)
        {
            if (IsUiThread) return f();
            T result = default;
            Exception error = null;
            var done = new ManualResetEventSlim();
            Post(_ =>
            {
                try { result = f(); }
                catch (Exception e) { error = e; }
                finally { done.Set(); }
            }, null);
            if (!done.Wait(timeout)) throw new TimeoutException("the UI thread is busy");
            if (error != null) throw error;
            return result;
        }
    }
}
