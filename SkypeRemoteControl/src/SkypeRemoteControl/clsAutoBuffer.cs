using System;
using System.Collections.Generic;
using System.Threading;

namespace SkypeRemoteControl
{
    /// <summary>
    /// The thread-pool counterpart of clsFormTimeredBuffer: items are queued from any thread and
    /// handed to the delegate in order, one at a time, on a thread-pool thread, with a pause of
    /// the given interval after each item (0: no pause).
    /// </summary>
    public class clsAutoBuffer<T>
    {
        public delegate void PerformActionDelegate(T item);

        private Queue<T> mQueue;
        private bool mIsRunning = false;
        private int mInterval;
        private PerformActionDelegate mPerformActionDelegate;
        private object mQueueLock = new object();
        private object mPerformActionDelegateLock = new object();

        public clsAutoBuffer(PerformActionDelegate performActionDelegate, int interval)
        {
            lock (mPerformActionDelegateLock)
            {
                mPerformActionDelegate = performActionDelegate;
            }

            lock (mQueueLock)
            {
                mQueue = new Queue<T>();
                mInterval = interval;
            }
        }

        /// <summary>
        /// Items still queued are discarded, and later Enqueue calls do nothing.
        /// </summary>
        public void Dispose()
        {
            lock (mQueueLock)
            {
                if (mQueue != null)
                {
                    mQueue.Clear();
                    mQueue = null;
                }
            }

            lock (mPerformActionDelegateLock)
            {
                mPerformActionDelegate = null;
            }
        }

        [MTAThread]
        public void Enqueue(T item)
        {
            lock (mQueueLock)
            {
                if (mQueue != null)
                {
                    mQueue.Enqueue(item);

                    // Only one thread-pool work item drains the queue at a time, so the items
                    // keep their order.
                    if (!mIsRunning)
                    {
                        mIsRunning = true;
                        ThreadPool.QueueUserWorkItem(PerformActions);
                    }
                }
            }
        }

        [MTAThread]
        private void PerformActions(object state)
        {
            while (true)
            {
                T item;
                lock (mQueueLock)
                {
                    if (mQueue == null || mQueue.Count == 0)
                    {
                        mIsRunning = false;
                        return;
                    }
                    item = mQueue.Dequeue();
                }

                lock (mPerformActionDelegateLock)
                {
                    if (mPerformActionDelegate != null)
                    {
                        mPerformActionDelegate(item);
                    }
                }

                if (mInterval > 0)
                {
                    Thread.Sleep(mInterval);
                }
            }
        }
    }
}
