namespace PluginCore.RPC.Commands
{
    /// <summary>
    /// Exposes session queries to the scripted interface under the namespace "SessionCommands",
    /// taken from the class name.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    public class SessionCommands : CommandModuleBase
    {
        /// <summary>
        /// nameof keeps the namespace string in step if the class is renamed.
        /// </summary>
        public override string CommandsNamespace => nameof(SessionCommands);

        public string GetProjectName()
        {
            return ProjectSession.GetProjectName();
        }

        public bool IsProjectBlocked()
        {
            return ProjectSession.IsProjectBlocked();
        }

        /// <summary>
        /// Gets current user email computer is logged onto.
        /// </summary>
        /// <returns></returns>
        public string GetUserEmail()
        {
            return ProjectSession.GetUserEmail();
        }

        /// <summary>
        /// Gets the full name of the user computer is logged onto.
        /// </summary>
        /// <returns></returns>
        public string GetUserFullName()
        {
            return ProjectSession.GetUserFullName();
        }

        public bool IsLoggedIn()
        {
            return ProjectSession.IsLoggedIn();
        }

        /// <summary>
        /// Returns 'true' if the project has the module selected.
        /// </summary>
        /// <returns></returns>
        public bool IsModulePermittedForProject(string module)
        {
            // An unknown or null name is reported as not permitted.
            CADModulesEnum cadModule;
            // Matching is case-sensitive; a number as a string also parses, even if no member has
            // that value.
            if (!System.Enum.TryParse(module, out cadModule))
                return false;
            return ProjectSession.IsModulePermitted(cadModule, false);
        }
    }
}
