/*
 * Offers the model validation command only when
 * AuthenticationController.CanRetrieveBasicUserInputs returns false;
 * MODELVALIDATION_AVAILABILITY_NAME holds this class's full type name.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Calbedex.Plugins.Revit.Auth;

namespace Calbedex.Plugins.Revit
{
    public class ModelValidationAvailability : IExternalCommandAvailability
    {
        public const string MODELVALIDATION_AVAILABILITY_NAME = "Calbedex.Plugins.Revit.ModelValidationAvailability";
        public bool IsCommandAvailable(UIApplication a, CategorySet b) {
            return !AuthenticationController.CanRetrieveBasicUserInputs();
        }
    }
}
