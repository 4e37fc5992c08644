/*
 * Base for commands that hold the Revit host; CloseWindow first runs the web service's modal
 * callback with refreshParent, then closes the window.
 */
using System.Runtime.InteropServices;
using PluginCore.RPC;

namespace PluginCore.Shared.Services;

[ComVisible(false)]
public abstract class AbstractServiceCommand : AbstractCommand
{
    private readonly IRevitHost _host;

    protected AbstractServiceCommand(IRevitHost host)
    {
        _host = host;
    }

    // ReSharper disable once MemberCanBePrivate.Global
    public void CloseWindow(bool refreshParent = false)
    {
        _host.GetPluginWebService().ModalCallback(refreshParent);
        _host.GetPluginWebService().CloseWindow();
    }
}
