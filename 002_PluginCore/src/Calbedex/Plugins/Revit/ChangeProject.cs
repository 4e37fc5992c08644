/*
 * Revit command that tells the site selector pane to change the current project and always returns
 * success.
 */
using System;

using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.Attributes;

namespace Calbedex.Plugins.Revit
{
    [Transaction(TransactionMode.Manual), Regeneration(RegenerationOption.Manual)]
    public class ChangeProject : IExternalCommand
    {
        /// <summary>
        /// App uses this constant for the ribbon button, so it must stay equal to this class's full
        /// name.
        /// </summary>
        public const String CHANGEPROJECT_CLASSNAME = "Calbedex.Plugins.Revit.ChangeProject";
        public const String CHANGEPROJECT_TOOLTIP   = "Change the current box project";

      public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            SiteSelectorPane.ChangeProject();
            return Result.Succeeded;
        }
    }
}
