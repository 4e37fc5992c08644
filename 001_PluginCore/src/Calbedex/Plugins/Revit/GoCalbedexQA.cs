/*
 * Revit command that starts a process whose target is a stored resource string, then returns
 * Succeeded without touching the document or selection.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using System.Diagnostics;

namespace Calbedex.Plugins.Revit
{
	[Transaction(TransactionMode.Manual)]
	[Regeneration(RegenerationOption.Manual)]
	public class GoCalbedexQA : IExternalCommand
	{
		public Result Execute(ExternalCommandData cmdData,
		                      ref string msg,
		                      ElementSet elems)
		{
			Process.Start(ResourceStrings.Get(445994771));
            return Result.Succeeded;
        }
	}
}
