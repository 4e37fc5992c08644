/*
 * Exposes session queries as RPC commands grouped under the name SessionCommands, each passing
 * straight through to AppSession for the current site name, user details, login state and module
 * permission.
 */
using System;
using System.Runtime.InteropServices;

namespace PluginCore.RPC.Commands
{
    [ComVisible(false)]
    public class SessionCommands : CommandModuleBase
    {
        /// <summary>
        /// nameof keeps the returned name equal to the class name if the class is renamed.
        /// </summary>
        public override string CommandsNamespace
        {
            get { return nameof(SessionCommands); }
        }

        public string GetProjectName()
        {
            return AppSession.GetCurrentSiteName();
        }

        public bool IsProjectBlocked()
        {
            return AppSession.IsCurrentSiteEnabled();
        }

        public string GetUserEmail()
        {
            return AppSession.GetUserEmail();
        }

        public string GetUserFullName()
        {
            return AppSession.GetUserFullName();
        }

        public bool IsLoggedIn()
        {
            return AppSession.IsSessionActive();
        }

        /// <summary>
        /// Enum.TryParse here is case-sensitive and also accepts numeric strings such as "1", which
        /// succeed even when no CADModulesEnum member has that value.
        /// </summary>
        public bool IsModulePermittedForProject(string module)
        {
            // An unknown or null name is reported as not permitted.
            if (!Enum.TryParse(module, out CADModulesEnum parsedModule))
                return false;
            return AppSession.HasModuleAccess(parsedModule, false);
        }
    }
}
