using System;
using System.Threading;

namespace CalvaVo.FieldSoftware
{
    /// <summary>
    /// An action reference that goes stale when nothing resets it within the timeout: the timer
    /// starts on construction, Reset restarts it, and when it runs out the reference turns stale
    /// and onTimeout (if any) is called once. SetStale ends it without calling onTimeout.
    /// </summary>
    public class TimeoutActionReference<T> : ActionReference<T>, IDisposable
    {
        private readonly int timeout;
        private readonly Action onTimeout;
        private readonly object locker = new object();
        private Timer timer;
        private bool isStale;

        public TimeoutActionReference(int timeout, Action onTimeout)
        {
            this.timeout = timeout;
            this.onTimeout = onTimeout;
            this.timer = new Timer(OnTimer, null, timeout, Timeout.Infinite);
        }

        public TimeoutActionReference(Action<T> value, int timeout, Action onTimeout)
            : this(timeout, onTimeout)
        {
            Value = value;
        }

        public override bool IsStale
        {
            get { return isStale; }
        }

        public void Reset()
        {
            lock (locker)
            {
                if (!isStale && timer != null)
                {
                    timer.Change(timeout, Timeout.Infinite);
                }
            }
        }

        public void SetStale()
        {
            lock (locker)
            {
                isStale = true;
                StopTimer();
            }
        }

        public void Dispose()
        {
            SetStale();
        }

        private void OnTimer(object state)
        {
            lock (locker)
            {
                if (isStale)
                {
                    return;
                }
                isStale = true;
                StopTimer();
            }

            if (onTimeout != null)
            {
                onTimeout();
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
    }
}
