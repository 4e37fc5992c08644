using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Interop;
using App.Revit.Ui;
using TalbeZa.SharedCommands;
using PluginCore.RPC.Commands;

/// <summary>
/// Dialog hosting a browser control; it also exposes the window through the IDialogWindow
/// interface.
/// </summary>
internal sealed class WebViewWindow : BoxUpload.WebViewWindowBase, IDialogWindow
{
    private readonly ServiceWebView browser;

    public WebViewWindow(ServiceWebView browserControl, int height, int width) :
        base(browserControl, height, width)
    {
        browser = browserControl;
    }

    private static readonly int DefaultWidth = 400;

    private static readonly int DefaultHeight = 200;

    private static readonly int MaxAutoHeight = 400;

    public override void OnWindowClosing(
        object sender,
        EventArgs args)
    {
        ReleaseBrowser();
    }

    /// <summary>
    /// Clears the browser's bindings and disposes it once the window closes.
    /// </summary>
    private void ReleaseBrowser()
    {
        this.GetViewModel().ClearBindings();
        this.GetViewModel().Dispose();
    }

    protected override string GetContentName() => ResourceStrings.GetString(445917182);

    public ServiceWebView GetViewModel() => browser;

    public static IDialogWindow Create()
    {
        ServiceWebView paletteSetAdapter0 = new ServiceWebView(
            CadProgramRegistry.GetProgramInfo(),
            CadProgramRegistry.GetUserName(),
            new Action<string, Exception>(
                (string a,
                    Exception t1) =>
                    ErrorLogger.GetInstance().Log(a, t1, false, true)),
            new bool?(CadProgramRegistry.Initialized));
        WebViewSharedCommands webViewSharedCommands1 = new WebViewSharedCommands();
        ClientServiceHandler webViewSharedCommandsBehaviour = new ClientServiceHandler
        {
            ProgressCallback = new Action<double>(
                delegate(double a)
                {
                    Action action = delegate()
                    {
                        Rect workArea = SystemParameters.WorkArea;
                        ((FrameworkElement)paletteSetAdapter0).Height = Math.Min(
                            Math.Min(a, workArea.Height / 2.0),
                            (double)WebViewWindow.MaxAutoHeight);
                    };
                    object argument = null;
                    // The height change is marshalled through the UI dispatcher because the
                    // request may not arrive on the UI thread.
                    ThreadMarshal.SendSync(action, argument);
                })
        };
        webViewSharedCommands1.WebViewSharedCommandsBehaviour = webViewSharedCommandsBehaviour;
        // Shared and session commands are registered before the window is created and registered
        // with the plugin host.
        paletteSetAdapter0.RegisterService<WebViewSharedCommands>(webViewSharedCommands1);
        paletteSetAdapter0.TryRegisterService<SessionCommands>(new SessionCommands());
        WebViewWindow window = new WebViewWindow(paletteSetAdapter0, WebViewWindow.DefaultHeight, WebViewWindow.DefaultWidth);
        ServiceLocator.GetInstance().Register(window);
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

    bool? IDialogWindow.ShowDialog() => ShowDialog();

    bool? IDialogWindow.DialogResult
    {
        get => DialogResult;
        set => DialogResult = value;
    }

    void IDialogWindow.Close2() => Close();
}
