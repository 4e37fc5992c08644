using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
/// <summary>
/// Orders by Target.Location.Y from largest to smallest, because y is compared against x rather
/// than x against y.
/// </summary>
internal struct DescendingTimestampComparer : IComparer<ObjectKey> {
	public int Compare(ObjectKey x, ObjectKey y) {
		long value = y.Target.Location.Y;
		return value.CompareTo(x.Target.Location.Y);
	}
}
/// <summary>
/// Owns a native credential buffer; a zero or minus-one value counts as invalid and is never freed.
/// </summary>
internal sealed class SafeStructHandle : Microsoft.Win32.SafeHandles.CriticalHandleZeroOrMinusOneIsInvalid {
	internal SafeStructHandle(nint value) {
		this.SetHandle(value);
	}
	/// <summary>
	/// Copies the native credential into a managed record; throws instead of reading an invalid
	/// handle.
	/// </summary>
	internal CredentialRecord ToStructure() {
		if (IsInvalid) {
			throw new InvalidOperationException(StringResolver.Decode(344073652));
		}
		var record = new CredentialRecord((NativeCredentials.Credential)Marshal.PtrToStructure(handle, typeof(NativeCredentials.Credential)));
		return record;
	}
	protected override bool ReleaseHandle() {
		if (!IsInvalid) {
			// Marking the handle invalid after freeing it stops a second release from freeing the
			// buffer again.
			NativeCredentials.CredFree(handle);
			SetHandleAsInvalid();
			return true;
		}
		return false;
	}
}
internal static class TaskExtensions {
	/// <summary>
	/// Runs the task to completion on the calling thread by pumping a private queue. Continuations
	/// come back to that queue instead of a context that may be blocked, which avoids a deadlock.
	/// </summary>
	public static void WaitSynchronously(this Task task) {
		var previousContext = SynchronizationContext.Current;
		var syncContext = new SingleThreadContext();
		SynchronizationContext.SetSynchronizationContext(syncContext);
		syncContext.Post(async _ => {
			try {
				await task;
			} catch (Exception exception) {
				syncContext.SetException(exception);
				// The exception is stored before rethrowing so that RunMessageLoop can raise it on
				// the calling thread.
				throw;
			} finally {
				// Stop is queued behind any continuations already posted, so they run before the
				// loop ends.
				syncContext.RequestStop();
			}
		}, null);
		try {
			syncContext.RunMessageLoop();
		} finally {
			// Restored in a finally block, so the old context also comes back when the loop throws.
			SynchronizationContext.SetSynchronizationContext(previousContext);
		}
	}
	public static T WaitSynchronously<T>(this Task<T> task) {
		var previousContext = SynchronizationContext.Current;
		var syncContext = new SingleThreadContext();
		SynchronizationContext.SetSynchronizationContext(syncContext);
		T result = default(T);
		syncContext.Post(async _ => {
			try {
				result = await task;
			} catch (Exception exception) {
				syncContext.SetException(exception);
				throw;
			} finally {
				syncContext.RequestStop();
			}
		}, null);
		try {
			syncContext.RunMessageLoop();
		} finally {
			SynchronizationContext.SetSynchronizationContext(previousContext);
		}
		var value = result;
		return value;
	}
	/// <summary>
	/// Single-threaded queue context; only the thread in RunMessageLoop runs the posted callbacks.
	/// </summary>
	private sealed class SingleThreadContext : SynchronizationContext {
		private bool done;
		private Exception exception;
		private readonly AutoResetEvent workItemsWaiting = new AutoResetEvent(false);
		private readonly Queue<Tuple<SendOrPostCallback, object>> items = new Queue<Tuple<SendOrPostCallback, object>>();
		public Exception GetException() {
			var result = exception;
			return result;
		}
		public void SetException(Exception exc) {
			exception = exc;
		}
		public override void Send(SendOrPostCallback d, object state) {
			throw new NotSupportedException(StringResolver.Decode(344126471));
		}
		public override void Post(SendOrPostCallback d, object state) {
			lock (items) {
				items.Enqueue(Tuple.Create(d, state));
			}
			// Signalling outside the lock is enough, because the loop checks the queue again
			// before it waits.
			workItemsWaiting.Set();
		}
		public void RequestStop() {
			Post(SetDone, null);
		}
		public void RunMessageLoop() {
			while (!done) {
				Tuple<SendOrPostCallback, object> task = null;
				Monitor.Enter(items);
				try {
					if (items.Count > 0) {
						task = items.Dequeue();
					}
				} finally {
					Monitor.Exit(items);
				}
				if (task != null) {
					task.Item1(task.Item2);
					if (GetException() != null) {
						throw new AggregateException(StringResolver.Decode(344126511), GetException());
					}
				} else {
					// An auto-reset event wakes one wait per Set, and items posted in between are
					// still drained on the next pass.
					workItemsWaiting.WaitOne();
				}
			}
		}
		public override SynchronizationContext CreateCopy() {
			// Returns the same instance, so copies post into this one queue.
			var result = this;
			return result;
		}
		private void SetDone(object _) {
			done = true;
		}
	}
}
