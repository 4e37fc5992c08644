using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace Calbedex.Plugins.Revit
{
    public class ModelValidationAvailability : IExternalCommandAvailability
    {
        public const string MODELVALIDATION_AVAILABILITY_NAME = "Calbedex.Plugins.Revit.ModelValidationAvailability";

        /// <summary>
        /// Disabled while the add-in host instance exists.
        /// </summary>
        public bool IsCommandAvailable(UIApplication a, CategorySet b)
        {
            return !RevitAddinHost.HasInstance();
        }
    }
}
