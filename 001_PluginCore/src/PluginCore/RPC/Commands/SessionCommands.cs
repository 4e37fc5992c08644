using System;
using System.Runtime.InteropServices;

namespace PluginCore.RPC.Commands
{
    /// <summary>
    /// Methods are exposed to an embedded page under the "SessionCmd" namespace; each one forwards
    /// directly to ConnectionHandle with no caching.
    /// </summary>
    [ComVisible(false)]
    public class SessionCommands : CommandProvider
    {
        /// <summary>
        /// Renaming this string changes the name the page must call, so page scripts break unless
        /// updated in step.
        /// </summary>
        public override string CommandsNamespace
        {
            get
            {
                return "SessionCmd";
            }
        }
        
        public string GetProjectName()
                    {
                        return ConnectionHandle.GetDBProject();
                     }

                    public bool IsProjectBlocked()
                    {
                        return ConnectionHandle.IsProjectBlocked();
                     }

                    public string GetUserEmail()
                    {
                        return ConnectionHandle.GetEmail();
                     }

                    public string GetUserFullName()
                     {
                         return ConnectionHandle.GetSystemUserName();
                      }

                     public bool IsLoggedIn()
                      {
                          return ConnectionHandle.IsLoggedIn();
                       }

                     /// <summary>
                     /// Enum.TryParse is case-sensitive in this overload, and its result is
                     /// ignored: an unknown or null name leaves modeEnum at the enum's default
                     /// value, and that value is still checked.
                     /// </summary>
                     public bool IsModulePermittedForProject(string module)
                       {
                           CADModulesEnum modeEnum;
                           Enum.TryParse<CADModulesEnum>(module, out modeEnum);
                           // The false argument is passed through as is; its effect depends on
                           // ConnectionHandle.
                           return ConnectionHandle.AreCADModulesPermittedForProject(modeEnum, false);
        }
    }
}
