/*
 * Base for service commands that can close the host's topmost window.
 */
namespace PluginCore.Shared.Services
{
    [System.Runtime.InteropServices.ComVisible(false)]
    public abstract class AbstractServiceCommand : CommandModuleBase
    {
        private readonly SessionCommandBase _host;

        protected AbstractServiceCommand(SessionCommandBase host)
        {
            _host = host;
        }

        public void CloseWindow(bool refreshParent = false)
        {
            // The reload flag is set first so that it is already pending when the top window
            // closes.
            _host.GetCommandHost().SetReloadPending(refreshParent);
            _host.GetCommandHost().CloseTopWindow();
        }
    }
}
