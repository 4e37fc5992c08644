using System;
using System.ComponentModel;
using System.Windows;

internal sealed class WebViewHostWindow : BoxUpload.WebViewWindowBase, IDialogWindow
{
    private readonly ServiceWebView webView;
    /// <summary>
    /// The base receives height before width, so CreateWindow passes InitialHeight then
    /// InitialWidth.
    /// </summary>
    public WebViewHostWindow(ServiceWebView webView, int height, int width) : base(webView, height, width)
    {
        this.webView = webView;
    }
    static readonly int InitialWidth = 400;
    static readonly int InitialHeight = 200;
    static readonly int MaxContentHeight = 400;
    /// <summary>
    /// Closing the window clears bindings and disposes the web view; the view must not be reused
    /// afterwards.
    /// </summary>
    public override void OnWindowClosing(object sender, EventArgs e)
    {
        this.ReleaseWebView();
    }
    void ReleaseWebView()
    {
        this.GetViewModel().ClearBindings();
        this.GetViewModel().Dispose();
    }
    protected override string GetContentName()
    {
        return StringResolver.Decode(344140074);
    }
    public ServiceWebView GetViewModel()
    {
        return this.webView;
    }
    public static IDialogWindow CreateWindow()
    {
        Action<string, Exception> logError = (message, exception) => ErrorLogger.GetInstance().Log(message, exception, false, true);
        ServiceWebView view = new ServiceWebView(CadProgramRegistry.GetProgramInfo(), CadProgramRegistry.GetUserName(), logError, CadProgramRegistry.Initialized);
        TalbeZa.SharedCommands.WebViewSharedCommands sharedCommands = new TalbeZa.SharedCommands.WebViewSharedCommands();
        sharedCommands.WebViewSharedCommandsBehaviour = new ClientServiceHandler
        {
            ProgressCallback = height => ThreadMarshal.SendSync(() =>
            {
                Rect workArea = SystemParameters.WorkArea;
                // Height is capped at half the work area and at MaxContentHeight; for a
                // 1080-pixel-high work area a 700 request becomes 400.
                view.Height = Math.Min(Math.Min(height, workArea.Height / 2D), MaxContentHeight);
            }, null)
        };
        view.RegisterService<TalbeZa.SharedCommands.WebViewSharedCommands>(sharedCommands);
        // The session service uses TryRegister, so an existing registration is tolerated, unlike
        // the shared commands.
        view.TryRegisterService<PluginCore.RPC.Commands.SessionCommands>(new PluginCore.RPC.Commands.SessionCommands());
        WebViewHostWindow window = new WebViewHostWindow(view, InitialHeight, InitialWidth);
        // The window is registered with the service locator before it is returned to the caller.
        ServiceLocator.GetInstance().Register(window);
        return window;
    }
    double IDialogWindow.MinHeight
    {
        get
        {
            return base.MinHeight;
        }
        set
        {
            base.MinHeight = value;
        }
    }
    SizeToContent IDialogWindow.SizeToContent
    {
        get
        {
            return base.SizeToContent;
        }
        set
        {
            base.SizeToContent = value;
        }
    }
    event CancelEventHandler IDialogWindow.Closing
    {
        add
        {
            base.Closing += value;
        }
        remove
        {
            base.Closing -= value;
        }
    }
    bool? IDialogWindow.ShowDialog()
    {
        return base.ShowDialog();
    }
    bool? IDialogWindow.DialogResult
    {
        get
        {
            return base.DialogResult;
        }
        set
        {
            base.DialogResult = value;
        }
    }
    void IDialogWindow.Close2()
    {
        base.Close();
    }
}
