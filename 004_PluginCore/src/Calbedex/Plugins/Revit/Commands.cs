/*
 * Revit external commands and availability checks for the plugin ribbon. One command opens the
 * quality-assurance web page and one ends the current session. Two availability classes decide
 * when buttons are enabled: one asks SessionManager for a logged-in session, the other asks
 * ValidationState about a geometry mismatch.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace Calbedex.Plugins.Revit
{
    [Autodesk.Revit.Attributes.Regeneration(RegenerationOption.Manual)]
    [Autodesk.Revit.Attributes.Transaction(TransactionMode.Manual)]
    public class GoCalbedexQA : IExternalCommand
    {
        public Result Execute(ExternalCommandData cmdData, ref string msg, ElementSet elems)
        {
            // Process.Start with a URL hands it to the system's default handler, normally the
            // browser, and the command reports success without waiting for it.
            System.Diagnostics.Process.Start(CalbedexLinkGenerator.QualityAssuranceURL());
            return Result.Succeeded;
        }
    }

    [Transaction(TransactionMode.ReadOnly)]
    [Autodesk.Revit.Attributes.Regeneration(RegenerationOption.Manual)]
    public class Logout : IExternalCommand
    {
        public Result Execute(ExternalCommandData cmdData, ref string msg, ElementSet elems)
        {
            Result result = Result.Succeeded;
            SessionManager.Logout();
            return result;
        }
    }

    public class LogoutAvailability : IExternalCommandAvailability
    {
        /// <summary>
        /// Enabled only while a logged-in session exists. If the session lookup throws, the button
        /// is left enabled rather than disabled.
        /// </summary>
        public bool IsCommandAvailable(UIApplication a, CategorySet b)
        {
            bool result;
            try
            {
                if (SessionManager.LoggedInSession() != null)
                {
                    bool flag = true;
                    result = flag;
                }
                else
                {
                    bool flag = false;
                    result = flag;
                }
            }
            catch
            {
                bool flag = true;
                bool flag2 = flag;
                result = flag2;
            }

            return result;
        }
    }

    public class ModelValidationAvailability : IExternalCommandAvailability
    {
        /// <summary>
        /// Holds this class's full name, so it can be given wherever Revit expects the name of an
        /// availability class.
        /// </summary>
        public const string MODELVALIDATION_AVAILABILITY_NAME = "Calbedex.Plugins.Revit.ModelValidationAvailability";

        public bool IsCommandAvailable(UIApplication a, CategorySet b)
        {
            return !ValidationState.RedefinedFamiliesContainsTrueGeometryMismatch();
        }
    }
}
