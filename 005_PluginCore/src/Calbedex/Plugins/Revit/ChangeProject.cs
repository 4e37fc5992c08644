/*
 * Ribbon command that hands control to SiteViewPanel to switch the current box project and always
 * reports success. Its constants repeat its full type name and tooltip text.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.UI;
using Autodesk.Revit.DB;

namespace Calbedex.Plugins.Revit
{
    [Autodesk.Revit.Attributes.Regeneration(Autodesk.Revit.Attributes.RegenerationOption.Manual)]
    [Autodesk.Revit.Attributes.Transaction(Autodesk.Revit.Attributes.TransactionMode.Manual)]
    public class ChangeProject : IExternalCommand
    {
        public const string CHANGEPROJECT_CLASSNAME = "Calbedex.Plugins.Revit.ChangeProject";
        public const string CHANGEPROJECT_TOOLTIP = "Change the current box project";

        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            SiteViewPanel.ChangeProject();
            return Result.Succeeded;
        }
    }
}
