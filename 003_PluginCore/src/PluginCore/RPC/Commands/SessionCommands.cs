/*
 * Exposes session queries as plugin commands under the namespace "SessionCommands". Each method
 * passes straight through to SessionContext.
 */
using System;
using System.Runtime.InteropServices;

namespace PluginCore.RPC.Commands
{
    [ComVisible(false)]
    public class SessionCommands : PluginCommandBase
    {
        public override string CommandsNamespace
        {
            get
            {
                // nameof yields "SessionCommands" and follows the class if it is renamed.
                return nameof(SessionCommands);
            }
        }

        public string GetProjectName()
        {
            return SessionContext.GetProjectName();
        }

        public bool IsProjectBlocked()
        {
            return SessionContext.IsProjectBlocked();
        }

        public string GetUserEmail()
        {
            return SessionContext.GetUserEmail();
        }

        public string GetUserFullName()
        {
            return SessionContext.GetUserFullName();
        }

        public bool IsLoggedIn()
        {
            return SessionContext.IsLoggedIn();
        }

        public bool IsModulePermittedForProject(string module)
        {
            // When the name does not match a CADModulesEnum member, the module is reported as
            // not permitted.
            // Matching is case-sensitive.
            if (!Enum.TryParse(module, out CADModulesEnum cadModule))
            {
                return false;
            }
            // A null module also fails the parse above and returns false. A numeric string such as
            // "3" does parse and is passed on, even if no member has that value.
            return SessionContext.IsModulePermittedForProject(cadModule, false);
        }
    }
}
