using System;
using System.Runtime.InteropServices;
using System.Threading;

/// <summary>
/// Marshals work onto the captured synchronization context and starts worker threads.
/// </summary>
[ComVisible(false)]
public static class ThreadMarshal {
    /// <summary> --- <br></br>
    /// 
    /// The synchronization context.
    /// 
    /// --- </summary>
    private static SynchronizationContext context;

    /// <summary> --- <br></br>
    /// 
    /// A general-purpose synchronization primitive that can also be used for interprocess synchronization.
    /// 
    /// --- </summary>
    private static Mutex Mutex = new Mutex();

    #region [Methods] -- CaptureContext
    /// <summary>
    /// Must run on the thread whose context should receive work, before any Send or Post; otherwise
    /// context stays null and those calls throw. Current is null on threads without a context.
    /// </summary>
    internal static void CaptureContext() 
      => ThreadMarshal.context = SynchronizationContext.Current;
    #endregion

    #region [Methods] -- SendAcquire
    /// <summary> --- <br></br>
    /// 
    /// Waits on the ThreadMarshal.Mutex object on the calling thread, which then owns it.
    /// 
    /// --- </summary>
    public static void SendAcquire() 
      => ThreadMarshal.Mutex.WaitOne();
    #endregion

    #region [Methods] -- SendRelease
    /// <summary> --- <br></br>
    /// 
    /// Release the ThreadMarshal.Mutex object on the calling thread, which must be the one that
    /// called SendAcquire.
    /// 
    /// --- </summary>
    public static void SendRelease()
      => ThreadMarshal.Mutex.ReleaseMutex();
    #endregion

    #region [Methods] -- SendSync
    /// <summary> --- <br></br>
    /// 
    /// Dispatch a synchronous message to the thread.
    /// 
    /// --- </summary>
    public static void SendSync(Action Delegate, object State) {
        // The state argument is dropped; Delegate takes no input.
        SendOrPostCallback callback = _ => Delegate();
        // Send blocks the caller until Delegate finishes on the context's thread.
        ThreadMarshal.context.Send(callback, State);
    }
    #endregion

    #region [Methods] -- SendSync
    /// <summary> --- <br></br>
    /// 
    /// Dispatch a synchronous message to the thread.
    /// 
    /// --- </summary>
    public static void SendSync(Action<object> Delegate, object State) 
      => ThreadMarshal.context.Send(_ => Delegate(_), State);
    #endregion

    #region [Methods] -- PostWithState
    /// <summary> --- <br></br>
    /// 
    /// Dispatch an asynchronous message to the thread.
    /// 
    /// --- </summary>
    public static void PostWithState(Action<object> Delegate, object State) 
      => ThreadMarshal.context.Post(new SendOrPostCallback(Delegate), State);
    #endregion

    #region [Methods] -- RunOnNewThread
    /// <summary> --- <br></br>
    /// 
    /// Create a new thread.
    /// 
    /// --- </summary>
    /// <param name="Delegate">the thread routine to execute</param>
    public static void RunOnNewThread(Action Delegate) {
        // A mutex is owned by the thread that waited on it, and ReleaseMutex throws on any other
        // thread, so a SendAcquire made before this call is released by the same thread, not by
        // the new one.
        void Anonymous() => Delegate();
        System.Threading.Thread worker = new System.Threading.Thread(Anonymous);

        // Threads default to foreground, so this one keeps the process alive until Delegate
        // returns. Exceptions thrown by Delegate are not caught here.
        worker.Start();
    }
    #endregion

    #region [Methods] -- RunOnStaThread
    /// <summary> --- <br></br>
    /// 
    /// Create a new thread:
    /// 
    /// COM component threading models
    /// --> Components whose threading model is STA (single-threaded apartment)
    /// must be created on the same thread that makes the method call that requests
    /// a new instance of the component. Components whose threading model is STA are not
    /// free-threaded and are, in fact, bound to their apartments (single-threaded)
    /// as defined in the apartment model.
    /// 
    /// --- </summary>
    /// <param name="Delegate">the thread routine to execute</param>
    public static void RunOnStaThread(Action Delegate) {

        void Anonymous() => Delegate();

        System.Threading.Thread worker = new System.Threading.Thread(Anonymous);
        // The apartment state must be set before Start, which is why it comes first. Changing it
        // after Start throws.
        worker.SetApartmentState(ApartmentState.STA);
        worker.Start();
    }
    #endregion
}
