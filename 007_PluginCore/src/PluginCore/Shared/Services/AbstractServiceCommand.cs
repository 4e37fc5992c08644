/*
 * Base for service commands that keep the host they were built with and can close its main window.
 */
namespace PluginCore.Shared.Services
{
	using System.Runtime.InteropServices;

	[ComVisible(false)]
	public abstract class AbstractServiceCommand : CommandSource
	{
		private readonly ServiceHost _host;

		protected AbstractServiceCommand(ServiceHost host)
		{
			this._host = host;
		}

		public void CloseWindow(bool refreshParent = false)
		{
			ServiceHost webHost = this._host;
			// Closes first, passing the refresh flag, then focuses the main window fetched again
			// from the host.
			webHost.MainWindow().Close(refreshParent);
			this._host.MainWindow().Focus();
		}
	}
}
