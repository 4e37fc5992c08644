/*
 * Enables the command only while PluginEntry.GetCredentials returns a non-null value; if that call
 * throws, the command stays enabled rather than disabled.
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
                if (PluginEntry.GetCredentials() != null)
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
