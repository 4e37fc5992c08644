/*
 * Hosts a BrowserControl in a dialog window and exposes it through IDialogWindow by forwarding
 * each interface member to the base window's own member. Create builds the browser, registers its
 * command sets, adds a height callback and registers the window with PluginHost2. When the host
 * unloads, the browser is shut down and disposed.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Interop;
using App.Revit.Ui;
using TalbeZa.SharedCommands;
using PluginCore.RPC.Commands;

internal sealed class WebViewWindow : ManagedHwndHostBase, IDialogWindow
{
    private readonly BrowserControl browser;

    public WebViewWindow(BrowserControl browserControl, int height, int width) :
        base(browserControl, height, width)
    {
        browser = browserControl;
    }

    private static readonly int DefaultWidth = 400;

    private static readonly int DefaultHeight = 200;

    /// <summary>
    /// Upper limit for heights requested by page content; Create also applies half the screen work
    /// area as a second limit.
    /// </summary>
    private static readonly int MaxAutoHeight = 400;

    public override void OnHostUnloaded(
        object sender,
        EventArgs args)
    {
        ReleaseBrowser();
    }

    /// <summary>
    /// Shutdown runs before the control is disposed as an HwndHost.
    /// </summary>
    private void ReleaseBrowser()
    {
        this.GetContext().Shutdown();
        ((HwndHost)this.GetContext()).Dispose();
    }

    protected override string GetTitle() => ResourceStrings.GetString(445917182);

    public BrowserControl GetContext() => browser;

    public static IDialogWindow Create()
    {
        // Errors reported by the browser are forwarded to the logger along with their exception.
        BrowserControl paletteSetAdapter0 = new BrowserControl(
            AppResources.AppName(),
            AppResources.AppVersion(),
            new Action<string, Exception>(
                (string a,
                    Exception t1) =>
                    Logger.LogService().Error(a, t1, false, true)),
            new bool?(AppResources.AppOwnerFlag));
        WebViewSharedCommands webViewSharedCommands1 = new WebViewSharedCommands();
        WebViewBehaviour webViewSharedCommandsBehaviour = new WebViewBehaviour
        {
            HeightRequested = new Action<double>(
                delegate(double a)
                {
                    // The height change is dispatched through UiDispatcher because the callback is
                    // not assumed to run on the UI thread.
                    Action action = delegate()
                    {
                        // The smallest of three limits wins: a request of 900 with a work area
                        // 1000 high gives min(900, 500) = 500, and then min(500, 400) = 400.
                        Rect workArea = SystemParameters.WorkArea;
                        ((FrameworkElement)paletteSetAdapter0).Height = Math.Min(
                            Math.Min(a, workArea.Height / 2.0),
                            (double)WebViewWindow.MaxAutoHeight);
                    };
                    object argument = null;
                    UiDispatcher.Invoke(action, argument);
                })
        };
        webViewSharedCommands1.WebViewSharedCommandsBehaviour = webViewSharedCommandsBehaviour;
        paletteSetAdapter0.RegisterCommands<WebViewSharedCommands>(webViewSharedCommands1);
        paletteSetAdapter0.RegisterSessionCommands<SessionCommands>(new SessionCommands());
        // The constructor takes height before width, so the defaults are passed in that order.
        WebViewWindow window = new WebViewWindow(paletteSetAdapter0, WebViewWindow.DefaultHeight, WebViewWindow.DefaultWidth);
        PluginHost2.GetInstance().RegisterWindow(window);
        return window;
    }

    double IDialogWindow.MinHeight
    {
        get => MinHeight;
        set => MinHeight = value;
    }

    SizeToContent IDialogWindow.SizeToContent {
        get => SizeToContent;
        set => SizeToContent = value;
    }

    event CancelEventHandler IDialogWindow.Closing
    {
        add => Closing += value;
        remove => Closing -= value;
    }

    bool? IDialogWindow.ShowDialog2() => ShowDialog();

    bool? IDialogWindow.DialogResult
    {
        get => DialogResult;
        set => DialogResult = value;
    }

    void IDialogWindow.CloseDialog() => Close();
}
