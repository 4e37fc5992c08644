/*
 * Enables the command only when AuthSession.GetDefaultOrganization returns non-null; if that call
 * throws, the command is left enabled rather than disabled.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace Calbedex.Plugins.Revit
{
    public class LogoutAvailability : IExternalCommandAvailability
    {
        public bool IsCommandAvailable(UIApplication a, CategorySet b)
        {
            try
            {
                if (AuthSession.GetDefaultOrganization() != null)
                {
                    return true;
                }

                return false;
            }
            catch
            {
                return true;
            }
        }
    }
}
