/*
 * A comments module base hooks into a host: it registers dynamic and static client targets, checks
 * the site and licence before activation, and opens page or session windows on the UI dispatcher.
 * Outgoing command messages go from MessageRouter through SendClientMessage to the static target's
 * CommentClientService. A lock-guarded static provider supplies a cache key. A separate helper
 * derives a padding-free Base64 MD5 signature from key bytes and text.
 */
using System;
using PluginCore.Comments;
using PluginCore.Interfaces;
using PluginCore.RPC;
using PluginCore.Shared.Services;

internal abstract class CommentsModuleBase : IServiceHost
{
    public CommandCatalog MessageRouter;

    public override string GetModuleTitle()
    {
        return bgd().GetProject().jve().eso();
    }

    public static string GetCacheKey()
    {
        // The provider is read and invoked under the lock, so concurrent callers are serialized;
        // with no provider set the result is null.
        object obj = CacheKeyLock;
        string result;
        lock (obj)
        {
            Func<string> func = CacheKeyProvider;
            if (func == null)
            {
                result = null;
            }
            else
            {
                result = func();
            }
        }
        return result;
    }

    protected void RegisterCommentCommand(ICommentsCommand a)
    {
        bgf().Add(new CommentServiceCommands(a, this));
    }

    /// <summary>
    /// Both targets get the same program info and client version. If the Dynamic registration
    /// throws, the Static one is skipped, and the error is logged and shown in a dialog rather than
    /// rethrown.
    /// </summary>
    protected sealed override void RegisterServiceHandlers()
    {
        try
        {
            bgj().Services.bvb(ProgramContext.GetProgramInfo(), WindowHost.ClientTarget.Dynamic, ProgramContext.GetClientVersion());
            bgj().Services.bvb(ProgramContext.GetProgramInfo(), WindowHost.ClientTarget.Static, ProgramContext.GetClientVersion());
        }
        catch (Exception exception)
        {
            AppLogger.GetInstance().ShowErrorDialog(AppLogger.GetInstance().Log("LorneBex将通讯服务器地址信息注册为动态链接库地址失败！", exception, true, false), null);
        }
    }

    public override bool CanActivate()
    {
        // When there is no site yet, SiteViewPanel.cyf() runs first and the site is checked again
        // afterwards.
        if (!bgd().HasSite())
        {
            SiteViewPanel.cyf();
        }
        // Activation succeeds only with a site and the Comments module; every other case calls
        // bgm() and returns false.
        if (bgd().HasSite() && UserSession2.HasCadModule(CADModulesEnum.Comments, true))
        {
            return bgd().HasSite();
        }
        bgm();
        return false;
    }

    protected sealed override void InitializeCommandHandler()
    {
        // MessageRouter stays null until this runs, and it sends every command through
        // SendClientMessage.
        MessageRouter = new CommandCatalog(SendClientMessage);
    }

    public void ScheduleOpenPage(int a)
    {
        // The web view is fetched on the calling thread, and the window is built later on the
        // dispatcher.
        WebView webView = bgj().Services.bvc(WindowHost.ClientTarget.Dynamic);
        UiDispatcher.juf(delegate()
        {
            int? versionId = bgp().GetSite().dwh();
            avx pageWindow = new avx(webView, versionId.Value, a, bgj().GetOwnerKey());
            pageWindow.Closed += bgj().OnWindowClosed;
            bgj().PushAndShow(pageWindow);
        }, null);
    }

    public void ShowCommentsPanel()
    {
        bgj().SetReloadPending(true);
    }

    public void StartCommentsSession()
    {
        AppLogger.GetInstance().Log("OpenComment失败！" + GetCacheKey(), null, false, false);
        UiDispatcher.juf(delegate ()
        {
            WebView webView = bgj().Services.bvb<PluginServiceNamespace>(System.Linq.Enumerable.ToList(System.Linq.Enumerable.Cast<CommandModuleBase>(bgf())));
            int? versionId = bgp().GetSite().dwh();
            PluginServiceNamespace window = new PluginServiceNamespace(webView, versionId.Value, bgj().GetOwnerKey());
            window.Closed += bgj().OnWindowClosed;
            // The web view is started and its page reloaded before the window is pushed and shown.
            bgj().RunOnBackgroundThread(webView);
            bgj().RunWithService(webView, delegate (CommentClientService a)
            {
                a.ReloadPage();
            });
            bgj().PushAndShow(window);
        }, null);
    }

    protected override void SendClientMessage(string a, CommandCatalog.CommandArgs b, int e)
    {
        WebView webView = bgj().Services.bvc(WindowHost.ClientTarget.Static);
        bgj().RunWithService(webView, delegate (CommentClientService client)
        {
            client.SendMessage(a, b, e);
        });
    }

    protected override void OnModuleLoaded(StatusEventArgs a)
    {
        base.OnModuleLoaded(a);
        // Without the Comments module, settings are reloaded and a licence message is shown
        // instead of reloading the static page.
        if (!UserSession2.HasCadModule(CADModulesEnum.Comments, false))
        {
            bgm();
            ReloadSettings();
            UserSession2.ShowLicenseMessage();
            return;
        }
        WebView webView = bgj().Services.bvc(WindowHost.ClientTarget.Static);
        bgj().RunWithService(webView, delegate (CommentClientService client)
        {
            client.ReloadPage();
        });
    }

    public static Func<string> CacheKeyProvider;
    private static readonly object CacheKeyLock = new object();
}

[System.Runtime.InteropServices.ComVisible(false)]
public sealed class SignatureHelper
{
    public static string ComputeSignature(string a, byte[] b)
    {
        // Without key bytes the text comes back unchanged. For key bytes {1,2} and text "x", the
        // array is 1,2 followed by the byte of "x". The 16-byte MD5 encodes to 24 Base64
        // characters, and trimming the two '=' leaves 22.
        if (b == null)
        {
            return a;
        }
        byte[] bytes = System.Text.Encoding.UTF8.GetBytes(a);
        byte[] array = new byte[b.Length + bytes.Length];
        b.CopyTo(array, 0);
        bytes.CopyTo(array, b.Length);
        return Convert.ToBase64String(Hasher.ComputeHash(array)).TrimEnd(new char[]
        {
            '='
        });
    }

    public static string SignIfNeeded(string a, string b, byte[] e)
    {
        // A null key falls back to the UTF-8 bytes of b.
        if (e == null)
        {
            e = System.Text.Encoding.UTF8.GetBytes(b);
        }
        // Only strings containing "_mac=" are replaced by their signature; all others are returned
        // as given.
        if (!a.Contains("_mac="))
        {
            return a;
        }
        return SignatureHelper.ComputeSignature(a, e);
    }

    private static System.Security.Cryptography.MD5 Hasher = System.Security.Cryptography.MD5.Create();
}
