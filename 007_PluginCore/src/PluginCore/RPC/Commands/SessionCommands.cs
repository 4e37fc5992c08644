/*
 * Exposes session queries as RPC commands by forwarding each call straight to SessionState. Only
 * IsModulePermittedForProject does work of its own: it parses the module name into CADModulesEnum
 * before asking.
 */
using System;
using System.Runtime.InteropServices;

namespace PluginCore.RPC.Commands
{
	[ComVisible(false)]
	public class SessionCommands : CommandBase
	{
		/// <summary>
		/// nameof yields only the last segment of the name, so this evaluates to "Commands".
		/// </summary>
		public override string CommandsNamespace => nameof(PluginCore.RPC.Commands);

		public string GetProjectName()
		{
			return SessionState.GetProjectName();
		}

		public bool IsProjectBlocked()
		{
			return SessionState.IsProjectBlocked();
		}

		public string GetUserEmail()
		{
			return SessionState.GetUserEmail();
		}

		public string GetUserFullName()
		{
			return SessionState.GetUserFullName();
		}

		public bool IsLoggedIn()
		{
			return SessionState.IsLoggedIn();
		}

		public bool IsModulePermittedForProject(string module)
		{
			// A null, empty or unrecognised name is reported as not permitted.
			if (!Enum.TryParse<CADModulesEnum>(module, out var cadmodule))
				return false;
			return SessionState.IsModulePermittedForProject(cadmodule, false);
		}
	}
}
