/*
 * Enables the comments button only in a project document whose comments pane is not already open.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace Calbedex.Plugins.Revit
{
    public class BoxCommentsAvailability : IExternalCommandAvailability
    {
        public const string CLASS_NAME = "Calbedex.Plugins.Revit.BoxCommentsAvailability";
        public bool IsCommandAvailable(UIApplication applicationData, CategorySet selectedCategories)
        {
            // With no document, view or active UI document, the button is disabled.
            if(applicationData.ActiveUIDocument?.ActiveView?.Document == null)
            {
                return false;
            }
            if(!applicationData.ActiveUIDocument.ActiveView.Document.IsFamilyDocument && RevitCommentsApp.controlledApp != null)
            {
                try
                {
                    // If the pane lookup throws, the code falls through and the button stays
                    // enabled.
                    return !RevitCommentsApp.controlledApp.GetDockablePane(RevitCommentsApp.paneId).IsShown();
                }
                catch
                {
                }
                return true;
            }
            // Family documents, and cases where the controlled application is not yet set, always
            // disable the button.
            return false;
        }
    }
}
