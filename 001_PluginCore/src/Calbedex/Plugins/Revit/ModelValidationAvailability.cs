using System;
using Autodesk.Revit.UI;
using Autodesk.Revit.DB;

namespace Calbedex.Plugins.Revit
{
    /// <summary>
    // Defines methods and properties related to the availability of the Revit Context menu command.
    // </summary>
    public class ModelValidationAvailability : IExternalCommandAvailability
    {
		/// <summary>
		/// Defines the name of the check, used in configuration
		/// </summary>
		public const String MODELVALIDATION_AVAILABILITY_NAME = "Calbedex.Plugins.Revit.ModelValidationAvailability";
        #region Implementation of IExternalCommandAvailability

        public bool IsCommandAvailable(UIApplication a, CategorySet b)
        {
            // The command is disabled whenever the validation gate reports a restriction.
            return !ValidationGate.IsRestricted();
        }
        #endregion
    }
}
