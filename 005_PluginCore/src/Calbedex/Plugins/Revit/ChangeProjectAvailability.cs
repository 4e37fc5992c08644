/*
 * Enables project switching only while PluginEntry returns stored credentials, that is, any
 * non-null value.
 */
using Autodesk.Revit.UI;
using Autodesk.Revit.DB;

namespace Calbedex.Plugins.Revit
{
    public class ChangeProjectAvailability : IExternalCommandAvailability
    {
        public const string CHANGEPROJECT_AVAILABILITY_NAME = "Calbedex.Plugins.Revit.ChangeProjectAvailability";

        public bool IsCommandAvailable(UIApplication a, CategorySet b)
        {
            return PluginEntry.GetCredentials() != null;
        }
    }
}
