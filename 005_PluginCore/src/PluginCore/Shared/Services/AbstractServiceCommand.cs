/*
 * Base for commands that can close their host's main window, optionally asking the parent to
 * reload.
 */
using System.Runtime.InteropServices;

namespace PluginCore.Shared.Services
{
    [ComVisible(false)]
    public abstract class AbstractServiceCommand : CommandModuleBase
    {
        private readonly IServiceHost _host;

        protected AbstractServiceCommand(IServiceHost host)
        {
            _host = host;
        }

        public void CloseWindow(bool refreshParent = false)
        {
            // The reload flag is set before the close is scheduled.
            _host.GetMainWindow().SetReloadPending(refreshParent);
            _host.GetMainWindow().ScheduleClose();
        }
    }
}
