/*
 * Base for service commands that hold a ClientHost; CloseWindow calls AwayFromDotNet with the
 * refresh flag, then ServiceExecuter, on the host's app, in that order.
 */
using PluginCore.Shared.Services;

namespace PluginCore.Shared.Services
{
    [System.Runtime.InteropServices.ComVisibleAttribute(false)]
    public abstract class AbstractServiceCommand : CommandModuleBase
    {
        private readonly ClientHost _host;

        protected AbstractServiceCommand(ClientHost host)
        {
            _host = host;
        }

        public void CloseWindow(bool refreshParent = false)
        {
            _host.GetApp().AwayFromDotNet(refreshParent);
            _host.GetApp().ServiceExecuter();
        }
    }
}
