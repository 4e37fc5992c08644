/*
 * Enables the command only when ValidationGate.CheckForModelBasedViewInRevit returns false; the
 * constant holds this class's full type name.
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
            return !ValidationGate.CheckForModelBasedViewInRevit();
        }
    }
}
