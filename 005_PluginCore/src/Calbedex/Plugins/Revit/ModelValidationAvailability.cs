/*
 * Enables the command only while RevitViewerHost.HasInstance returns false; the constant holds
 * this class's full type name, the form Revit takes for an availability class name.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace Calbedex.Plugins.Revit
{
    public class ModelValidationAvailability : IExternalCommandAvailability
    {
        public const string MODELVALIDATION_AVAILABILITY_NAME = "Calbedex.Plugins.Revit.ModelValidationAvailability";

        public bool IsCommandAvailable(UIApplication a, CategorySet b)
        {
            return !RevitViewerHost.HasInstance();
        }
    }
}
