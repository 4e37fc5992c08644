/*
 * Base for service commands that can close the host popup, recording the dialog result first.
 */
namespace PluginCore.Shared.Services
{
    [System.Runtime.InteropServices.ComVisible(false)]
    public abstract class AbstractServiceCommand : CommandModuleBase
    {
        private readonly IHostBase _host;

        protected AbstractServiceCommand(IHostBase host)
        {
            this._host = host;
        }

        public void CloseWindow(bool refreshParent = false)
        {
            // The result is set before the close call, so it is already in place when the dialog
            // ends.
            this._host.GetPopup().DialogResult(refreshParent);
            this._host.GetPopup().DialogClose();
        }
    }
}
