/*
 * Keeps the controls opened through PushControl and PushAndShow on a stack, so the top one can be
 * activated, closed, or popped when its window closes. When a window closes, a reload flagged with
 * SetReloadPending is run against the static view and the flag is cleared. Reload work starts on a
 * new thread each time and is logged but not awaited. RunGuarded's two overloads share one flag,
 * so a call made while either is still running is refused.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using PluginCore.Shared.Services;
using SetupWizard;

[System.Runtime.InteropServices.ComVisible(false)]
public sealed partial class WindowHost : IDisposable
{
    #region Fields
    private bool _reloadOnFocus;
    /// <summary>
    /// The field is static, yet each constructor replaces it with an empty stack, so all instances
    /// use the stack of the most recently built one.
    /// </summary>
    private static Stack<Control> _controls;
    private bool _isClosing;
    public readonly ServiceRegistry Services;
    private IServiceHost _owner;
    #endregion
    #region Ctr

    public WindowHost(IServiceHost serv)
    {
        SetOwner(serv);
        Services = new ServiceRegistry();
        _controls = new Stack<Control>();
    }
    public Control PeekControl()
    {
        // Returns null for an empty stack instead of letting Peek throw.
        if (_controls == null || _controls.Count == 0)
        {
            return null;
        }
        return _controls?.Peek();
    }
    #endregion
    public bool IsReloadPending()
    {
        return _reloadOnFocus;
    }
    public void SetReloadPending(bool value)
    {
        _reloadOnFocus = value;
    }
    public string GetOwnerKey()
    {
        return GetOwner().GetName() + ".GetIOSvc";
    }
    public IServiceHost GetOwner()
    {
        return _owner;
    }
    private void SetOwner(IServiceHost owner)
    {
        _owner = owner;
    }
    public void Dispose()
    {
        ClearStack();
        Services?.Dispose();
    }
    public void PushControl<T>(T control)
        where T : ItemBase
    {
        // Pushes without showing; PushAndShow also shows the window through WindowManager.
        _controls.Push((Control)(object)control);
    }
    public void ScheduleClose()
    {
        // Queued through UiDispatcher.BeginInvoke rather than run inline. CloseTopControl ignores
        // an empty stack.
        UiDispatcher.BeginInvoke(new Action(CloseTopControl), null);
    }
    public void PushAndShow<T>(T window)
        where T : ItemBase
    {
        _controls.Push((Control)(object)window);
        WindowManager.GetInstance().Show((Window)(object)window, null, null);
    }

    /// <summary>
    /// Re-entrancy guard: a nested call while one is running is logged and returns default(T). The
    /// flag is reset even if func throws.
    /// </summary>
    public T RunGuarded<T>(Func<T> func)
    {
        if (_isClosing)
        {
            AppLogger.GetInstance().Log("Already closing - refuse close.", null, false, false);
            return default(T);
        }
        _isClosing = true;
        try
        {
            return func();
        }
        finally
        {
            _isClosing = false;
        }
    }

    /// <summary>
    /// Same guard as the generic overload and the same _isClosing flag, so a nested call through
    /// either form is refused.
    /// </summary>
    public void RunGuarded(Action func)
    {
        if (_isClosing)
        {
            AppLogger.GetInstance().Log("Already closing - refuse close.", null, false, false);
            return;
        }
        _isClosing = true;
        try
        {
            func();
        }
        finally
        {
            _isClosing = false;
        }
    }

    public void RunOnBackgroundThread(WebView sender)
    {
        CombinedCall(new Action(sender.ReloadStatic));
        AppLogger.GetInstance().Log("Service - Reloading Static", null, false, false);
    }

    /// <summary>
    /// launch.Execute runs on a new thread. The second log line is written once that thread has
    /// started, not when Execute finishes.
    /// </summary>
    public void RunWithService<T>(WebView sender, Action<T> delegateFocusRequest)
        where T : BaseClientService, new()
    {
        ServiceLaunch<T> launch = new ServiceLaunch<T>();
        launch.Callback = delegateFocusRequest;
        launch.Target = sender;
        AppLogger.GetInstance().Log("A", null, false, false);
        CombinedCall(new Action(launch.Execute));
        AppLogger.GetInstance().Log("Service - Reloading - " + typeof(T).Name, null, false, false);
    }
    public void OnHostClosing(object sender, CancelEventArgs e)
    {
        this.Dispose();
    }
    public void OnWindowClosed(object sender, EventArgs e)
    {
        ((ItemBase)sender).Closed -= new EventHandler(OnWindowClosed);
        // The handler is removed first so it cannot run twice for one window. Pop assumes the
        // closed window is on top; on an empty stack it throws, and the exception is caught and
        // written to the console.
        try
        {
            _controls.Pop();
            ReloadIfPending();
        }
        catch (Exception ex)
        {
            Console.WriteLine(ex);
        }
    }
    private void ReloadIfPending()
    {
        if (IsReloadPending())
        {
            WebView view = Services.GetView(ClientTarget.Static);
            RunWithService<BaseClientService>(view, page => page.ReloadPage());
            // The flag is cleared right after the reload thread starts, so a failure inside that
            // thread does not set the reload up again.
            SetReloadPending(false);
        }
    }
    private void CombinedCall(Action action)
    {
        // Starts a new thread for each call. The thread is not joined, and an exception thrown by
        // action is not caught here.
        System.Threading.Thread thread = new System.Threading.Thread(() =>
        {
            action();
        });
        thread.Start();
    }
    public void ActivateTopControl()
    {
        WindowManager.GetInstance().Activate(PeekControl() as ItemBase);
    }
    private void CloseTopControl()
    {
        // The as cast yields null for an empty stack or for a control that is not an ItemBase, and
        // then nothing is closed.
        ItemBase item = PeekControl() as ItemBase;
        if (item == null)
        {
            return;
        }
        item.Close();
    }

    #region Controls
    public void ClearStack()
    {
        // Only empties the stack; the controls in it are not closed.
        while (_controls.Count > 0)
        {
            _controls.Pop();
        }
    }
    private sealed partial class ServiceLaunch<T>
        where T : BaseClientService, new()
    {
        /// <summary>
        /// RunWithService sets Callback and Target before Execute is started on its thread.
        /// </summary>
        public Action<T> Callback;
        public WebView Target;
    }
    public enum ClientTarget
    {
        Static,
        Dynamic
    }
    #endregion
}
