/*
 * Exposes read-only session facts to RPC callers, such as project name, blocked state, user
 * identity, login state and module permission. Each method forwards to one static AppInfo call and
 * keeps no state of its own. The commands are grouped under the namespace string that
 * CommandsNamespace returns.
 */
using System;
using System.Runtime.InteropServices;

namespace PluginCore.RPC.Commands
{
    [ComVisible(false)]
    public class SessionCommands : CommandModuleBase
    {
        public override string CommandsNamespace
        {
            // The namespace text comes from a resource lookup by numeric key rather than a
            // literal.
            get { return ResourceStrings.hxd(1302350258); }
        }

        public string GetProjectName()
        {
            return AppInfo.gln();
        }

        public bool IsProjectBlocked()
        {
            return AppInfo.glq();
        }

        public string GetUserEmail()
        {
            return AppInfo.glz();
        }

        public string GetUserFullName()
        {
            return AppInfo.gly();
        }

        public bool IsLoggedIn()
        {
            return AppInfo.gma();
        }

        public bool IsModulePermittedForProject(string module)
        {
            // Enum.TryParse also accepts a numeric string such as "2" and passes that number on,
            // even if no enum member has that value.
            CADModulesEnum m;
            // If the name is unknown, null or differs in case, the module is reported as
            // not permitted.
            if (!Enum.TryParse<CADModulesEnum>(module, out m))
                return false;
            return AppInfo.glv(m, false);
        }
    }
}
