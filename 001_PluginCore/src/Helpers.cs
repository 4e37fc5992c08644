/*
 * Blocks the calling thread until a task finishes by running the await on a private
 * single-threaded synchronization context and pumping that context's queue on the current thread.
 * Each overload installs the context, posts an async void starter that awaits the task, then runs
 * the message loop until the starter queues a completion marker. The previous context is restored
 * in every case. A fault in the task is recorded on the context and raised from the loop as an
 * AggregateException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

internal static class TaskWaitExtensions
{
    public static void WaitSynchronously(this Task task)
    {
        var state = new WaitState();
        state.PendingTask = task;
        var previousContext = SynchronizationContext.Current;
        state.SyncContext = new SingleThreadContext();
        SynchronizationContext.SetSynchronizationContext(state.SyncContext);
        // Posting instead of calling directly makes the await start inside the loop, so its
        // continuation is queued back onto this thread.
        state.SyncContext.Post(state.StartMachine, null);
        try
        {
            state.SyncContext.RunMessageLoop();
        }
        finally
        {
            SynchronizationContext.SetSynchronizationContext(previousContext);
        }
    }

    public static T WaitSynchronously<T>(this Task<T> task)
    {
        var state = new TaskResultState<T>();
        state.PendingTask = task;
        var previousContext = SynchronizationContext.Current;
        state.SyncContext = new SingleThreadContext();
        SynchronizationContext.SetSynchronizationContext(state.SyncContext);
        state.Result = default(T);
        state.SyncContext.Post(state.StartMachine, null);
        try
        {
            state.SyncContext.RunMessageLoop();
        }
        finally
        {
            SynchronizationContext.SetSynchronizationContext(previousContext);
        }
        // Result is only assigned by the continuation that ran in the loop; on failure the loop
        // throws before this return.
        return state.Result;
    }

    private sealed class WaitState
    {
        public Task PendingTask;
        public SingleThreadContext SyncContext;

        internal async void StartMachine(object state)
        {
            try
            {
                await PendingTask;
            }
            catch (Exception e)
            {
                // The failure is stored before rethrowing so RunMessageLoop can see it once this
                // callback returns.
                SyncContext.SetFailure(e);
                throw;
            }
            finally
            {
                // Completion is posted in finally so the loop ends on success and on failure;
                // being queued, it runs after items already waiting.
                SyncContext.PostCompletion();
            }
        }
    }

    private sealed class SingleThreadContext : SynchronizationContext
    {
        private bool _done;
        private Exception _failure;
        private readonly AutoResetEvent _itemsWaiting = new AutoResetEvent(false);
        private readonly Queue<Tuple<SendOrPostCallback, object>> _items = new Queue<Tuple<SendOrPostCallback, object>>();

        public Exception GetFailure()
        {
            return _failure;
        }

        public void SetFailure(Exception failure)
        {
            _failure = failure;
        }

        public override void Send(SendOrPostCallback d, object state)
        {
            throw new NotSupportedException(ResourceStrings.hws(446036691));
        }

        public override void Post(SendOrPostCallback d, object state)
        {
            lock (_items)
            {
                _items.Enqueue(Tuple.Create(d, state));
            }
            // Signalled after the lock is released, waking a loop blocked in WaitOne when the
            // queue was empty.
            _itemsWaiting.Set();
        }

        public void PostCompletion()
        {
            Post(MarkDone, null);
        }

        public void RunMessageLoop()
        {
            // Each item is dequeued under the lock but run outside it, so callbacks can Post
            // without deadlocking.
            while (!_done)
            {
                Tuple<SendOrPostCallback, object> item = null;
                lock (_items)
                {
                    if (_items.Count > 0)
                    {
                        item = _items.Dequeue();
                    }
                }
                if (item != null)
                {
                    item.Item1(item.Item2);
                    // Any recorded failure ends the loop immediately, with the task's exception as
                    // the inner exception.
                    if (GetFailure() != null)
                    {
                        throw new AggregateException(ResourceStrings.hws(446036731), GetFailure());
                    }
                }
                else
                {
                    _itemsWaiting.WaitOne();
                }
            }
        }

        public override SynchronizationContext CreateCopy()
        {
            // Returning this instance keeps copies of the context posting into the same queue.
            return this;
        }

        private void MarkDone(object state)
        {
            _done = true;
        }
    }

    private sealed class TaskResultState<T>
    {
        public Task<T> PendingTask;
        public T Result;
        public SingleThreadContext SyncContext;

        internal async void StartMachine(object state)
        {
            try
            {
                // As in WaitState, but the awaited value is stored before completion is posted.
                Result = await PendingTask;
            }
            catch (Exception e)
            {
                SyncContext.SetFailure(e);
                throw;
            }
            finally
            {
                SyncContext.PostCompletion();
            }
        }
    }
}
