/*
 * Session queries exposed as an RPC command module. Each method returns a UserSession2 call
 * directly, and only the module check adds parsing.
 */
using System.Runtime.InteropServices;

namespace PluginCore.RPC.Commands
{
    [ComVisible(false)]
    public class SessionCommands : CommandModuleBase
    {
        /// <summary>
        /// nameof gives "SessionCommands", so renaming the class changes this namespace string.
        /// </summary>
        public override string CommandsNamespace => nameof(SessionCommands);

        public string GetProjectName()
        {
            return UserSession2.GetSiteName();
        }
        public bool IsProjectBlocked()
        {
            return UserSession2.HasCadAccess();
        }
        public string GetUserEmail()
        {
            return UserSession2.GetUserEmail();
        }
        public string GetUserFullName()
        {
            return UserSession2.GetUserFullName();
        }
        public bool IsLoggedIn()
        {
            return UserSession2.IsAuthenticated();
        }

        public bool IsModulePermittedForProject(string module)
        {
            // An unknown name such as "Foo" fails TryParse and skips HasCadModule because &&
            // short-circuits. A numeric string such as "3" parses even if it is undefined.
            return System.Enum.TryParse(module, out CADModulesEnum tmModule) && UserSession2.HasCadModule(tmModule, false);
        }
    }
}
