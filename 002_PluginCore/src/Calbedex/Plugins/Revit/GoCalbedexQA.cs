/*
 * Ribbon command that opens a web page in the default browser through the shell and always reports
 * success without touching the document.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace Calbedex.Plugins.Revit
{
	[Regeneration(RegenerationOption.Manual)]
	[Transaction(TransactionMode.Manual)]
	public class GoCalbedexQA : IExternalCommand
	{
		public Result Execute(ExternalCommandData cmdData, ref string msg, ElementSet elems)
		{
			System.Diagnostics.Process.Start("http://www.calbedex.com/da/cobim");
			return Result.Succeeded;
		}
	}
}
