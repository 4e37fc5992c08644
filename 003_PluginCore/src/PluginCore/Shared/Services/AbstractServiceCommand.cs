/*
 * Base for service commands bound to a host whose webbed window they can close.
 */
using System.Runtime.InteropServices;

namespace PluginCore.Shared.Services
{
  [ComVisible(false)]
  public abstract class AbstractServiceCommand : PluginCommandBase
  {
    private readonly HostBase _host;

    protected AbstractServiceCommand(HostBase host)
    {
      this._host = host;
    }

    /// <summary>
    /// The form is closed first and then disposed. The host is asked for the form separately for
    /// each step.
    /// </summary>
    public void CloseWindow(bool refreshParent = false)
    {
      this._host.GetWebbedWindowForm().CloseWindow(refreshParent);
      this._host.GetWebbedWindowForm().Dispose();
    }
  }
}
