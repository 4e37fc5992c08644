/*
 * Sends or posts work to a captured synchronization context, guards a process-wide mutex, and
 * starts plain or STA threads. CaptureContext must run on the target thread before any SendToUi or
 * PostToUi call, because those methods use the stored context.
 */
#pragma warning disable

using System;
using System.Runtime.InteropServices;
using System.Threading;

[ComVisible(false)]
public static class UiDispatcher
{
	/// <summary>
	/// Holds whatever SynchronizationContext.Current was on the thread that called CaptureContext,
	/// which may itself be null.
	/// </summary>
	private static SynchronizationContext uiContext;

	private static Mutex mutex;

	static UiDispatcher()
	{
		mutex = new Mutex();
	}

	internal static void CaptureContext()
	{
		SynchronizationContext synchronizationContext = SynchronizationContext.Current;
		UiDispatcher.uiContext = synchronizationContext;
	}

	/// <summary>
	/// WaitOne runs on the calling thread, so the mutex is owned by the caller, not by the
	/// interface thread.
	/// </summary>
	public static void AcquireMutex()
	{
		mutex.WaitOne();
	}

	/// <summary>
	/// Releases on the calling thread, matching the thread that acquired it in AcquireMutex.
	/// </summary>
	public static void ReleaseLock()
	{
		mutex.ReleaseMutex();
	}

	public static void SendToUi(Action action, object state)
	{
		SendOrPostCallback sendOrPostCallback = new SendOrPostCallback(delegate(object value)
		{
			action();
		});
		// Send blocks the caller until the callback has run on the captured context. This
		// overload's callback ignores state.
		UiDispatcher.uiContext.Send(sendOrPostCallback, state);
	}

	public static void SendToUi(Action<object> callback, object state)
	{
		SendOrPostCallback sendOrPostCallback = new SendOrPostCallback(delegate(object value)
		{
			callback(value);
		});
		UiDispatcher.uiContext.Send(sendOrPostCallback, state);
	}

	public static void PostToUi(Action<object> callback, object state)
	{
		SendOrPostCallback sendOrPostCallback = new SendOrPostCallback(callback.Invoke);
		// Post queues the callback and returns without waiting for it to run.
		UiDispatcher.uiContext.Post(sendOrPostCallback, state);
	}

	public static void RunOnThread(Action action)
	{
		ThreadStart threadStart = new ThreadStart(delegate()
		{
			action();
		});
		// The thread is a foreground thread by default, so it keeps the process alive until the
		// action finishes.
		new Thread(threadStart).Start();
	}

	public static void RunOnStaThread(Action action)
	{
		ThreadStart threadStart = new ThreadStart(delegate()
		{
			action();
		});
		Thread thread = new Thread(threadStart);
		// The apartment state must be set before Start, which is why it comes between construction
		// and start.
		thread.SetApartmentState(ApartmentState.STA);
		thread.Start();
	}
}

/// <summary>
/// The attribute can appear many times on one assembly, and each instance stores a single tag
/// string.
/// </summary>
[AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
public sealed class AssemblyTagAttribute : Attribute
{
	private readonly string tag;

	public AssemblyTagAttribute([NotNull] string tag)
	{
		this.tag = tag;
	}

	[NotNull]
	public string Tag
	{
		get
		{
			return tag;
		}
	}
}
