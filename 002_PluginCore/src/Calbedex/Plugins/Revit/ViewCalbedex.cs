using System;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace Calbedex.Plugins.Revit
{
  /// <summary>
  /// The "CalbedexBIM" button that App puts first on the panel: it starts the add-in host
  /// (RevitAddinHost), the session that ModelValidationAvailability waits on and App.OnShutdown
  /// closes.
  /// </summary>
  [Transaction(TransactionMode.Manual), Regeneration(RegenerationOption.Manual)]
  public class ViewCalbedex : IExternalCommand
  {
    public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
    {
      // A running host is left as it is; the button only starts one.
      if (!RevitAddinHost.HasInstance())
      {
        RevitAddinHost.Start(commandData.Application);
      }
      return Result.Succeeded;
    }
  }
}
