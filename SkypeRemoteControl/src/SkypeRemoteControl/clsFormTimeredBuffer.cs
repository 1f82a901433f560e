/*
 * Buffers items from any thread and hands them to a callback one at a time on a Windows Forms
 * timer. Enqueue adds to a locked queue, and each timer tick takes at most one item and passes it
 * to the delegate. With a 100 ms interval, five queued items are handled over about half a second.
 * Dispose stops the timer and clears the queue and delegate, after which new items are dropped.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace SkypeRemoteControl
{
    public class clsFormTimeredBuffer<T>
    {
        public delegate void PerformActionDelegate(T item);

        /// <summary>
        /// The queue is guarded by mQueueLock and the delegate by mPerformActionDelegateLock. The
        /// tick takes them one after the other, never nested.
        /// </summary>
        private Queue<T> mQueue;
        private Timer mTimer;
        private PerformActionDelegate mPerformActionDelegate;
        private object mQueueLock = new object();
        private object mPerformActionDelegateLock = new object();

        /// <param name="interval">таймер интервал</param>
        public clsFormTimeredBuffer(PerformActionDelegate performActionDelegate, int interval)
        {
            lock (mPerformActionDelegateLock)
            {
                mPerformActionDelegate = performActionDelegate;
            }

            lock (mQueueLock)
            {
                if (mQueue == null)
                {
                    mQueue = new Queue<T>();
                }
            }

            // A Windows Forms timer raises Tick through the message loop of the creating thread,
            // so the constructor must run on a thread with a message pump. The interval is in
            // milliseconds and must be at least 1.
            mTimer = new Timer();
            mTimer.Interval = interval;
            mTimer.Tick += new EventHandler(mTimer_Tick);

            mTimer.Start();
        }

        public void Dispose()
        {
            mTimer.Stop();
            mTimer.Dispose();
            mTimer = null;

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

        [STAThread]
        private void mTimer_Tick(object sender, EventArgs e)
        {
            
            // The item is taken under the queue lock and the delegate is called after that lock is
            // released, so a slow callback does not block Enqueue callers.
            T item = default(T);
            bool itemHasValue = false;
            lock (mQueueLock)
            {
                if (mQueue != null)
                {
                    if (mQueue.Count > 0)
                    {
                        item = mQueue.Dequeue();
                        itemHasValue = true;
                    }
                }
            }

            lock (mPerformActionDelegateLock)
            {
                // After Dispose the delegate is null, so an item dequeued in a racing tick is
                // discarded.
                if (mPerformActionDelegate != null)
                {
                    if (itemHasValue)
                    {
                        mPerformActionDelegate(item);
                    }
                }
            }
        }

        /// <summary>
        /// добавить элемент буфера
        /// </summary>
        [MTAThread]
        public void Enqueue(T item)
        {
            lock (mQueueLock)
            {
                // After Dispose the queue is null and the item is silently ignored.
                if (mQueue != null)
                {
                    mQueue.Enqueue(item);
                }
            }
        }
    }
}
