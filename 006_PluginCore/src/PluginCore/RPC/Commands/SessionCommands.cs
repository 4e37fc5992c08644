/*
 * Exposes session queries under the "session" command namespace. Each one forwards to the shared
 * Session.Instance for project, user, login and module permission details.
 */
using System;

namespace PluginCore.RPC.Commands
{
    public class SessionCommands : Base
    {
        public override string CommandsNamespace => "session";
        public string GetProjectName() => Session.Instance.GetProjectName();
        public bool IsProjectBlocked() => Session.Instance.IsProjectBlocked();
        public string GetUserEmail() => Session.Instance.GetUserEmail();
        public string GetUserFullName() => Session.Instance.GetUserFullName();
        public bool IsLoggedIn() => Session.Instance.IsLoggedIn();
        public bool IsModulePermittedForProject(string module)
        {
            // Parsing is case-sensitive; a null or unknown name is reported as not permitted.
            if (!Enum.TryParse(module, out CADModulesEnum castEnum))
                return false;
            // Numeric strings also reach here, because Enum.TryParse accepts them even when no
            // enum member has that value.
            return Session.Instance.IsModulePermittedForProject(castEnum, false);
        }
    }
}
