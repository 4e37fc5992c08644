using System;
using System.Runtime.InteropServices;

namespace PluginCore.RPC.Commands
{
    /// <summary>
    /// Methods are exposed to an embedded page under the "SessionCmd" namespace; each one forwards
    /// directly to AppSession with no caching.
    /// </summary>
    [ComVisible(false)]
    public class SessionCommands : CommandModuleBase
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
                     /// Enum.TryParse is case-sensitive in this overload; an unknown or null name
                     /// is reported as not permitted.
                     /// </summary>
                     public bool IsModulePermittedForProject(string module)
                       {
                           CADModulesEnum modeEnum;
                           if (!Enum.TryParse<CADModulesEnum>(module, out modeEnum))
                               return false;
                           // The false argument is passed through as is; it only says whether
                           // an access-denied message is shown.
                           return AppSession.HasModuleAccess(modeEnum, false);
        }
    }
}
