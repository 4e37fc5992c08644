/*
 * Base for commands tied to a PluginService host; CloseWindow passes the refresh flag to the
 * host's data context, then calls WindowClose.
 */
using System.Runtime.InteropServices;

namespace PluginCore.Shared.Services
{
  [ComVisible(false)]
  public abstract class AbstractServiceCommand : CommandProvider
  {
    private readonly PluginService _host;

    protected AbstractServiceCommand(PluginService host)
    {
      _host = host;
    }

    public void CloseWindow(bool refreshParent = false)
    {
      _host.GetDataContext().CloseWindow(refreshParent);
      this._host.GetDataContext().WindowClose();
    }
  }
}
