/*
 * Enables the logout command only while CadServiceBridge.GetCredentials returns a value; if that
 * lookup throws, the command is still offered rather than hidden.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace Calbedex.Plugins.Revit.Auth
{
    public class LogoutAvailability : IExternalCommandAvailability
    {
        public bool IsCommandAvailable(UIApplication a, CategorySet b)
        {
            try
            {
                if (CadServiceBridge.GetCredentials() != null) {
                    return true;
                }
                else{
                    return false;
                }
            }
            catch
            {
                return true;
            }
        }
    }
}
