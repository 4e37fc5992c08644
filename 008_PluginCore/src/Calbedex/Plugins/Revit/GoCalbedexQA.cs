using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using System.Diagnostics;

namespace Calbedex.Plugins.Revit
{	
	/// <summary>
	/// Launches the Quality Assurance page of Calbedex Web
	/// </summary>
	[Regeneration(RegenerationOption.Manual)]
	[Transaction(TransactionMode.Manual)]
	public class GoCalbedexQA : IExternalCommand
	{
		public Result Execute(ExternalCommandData cmdData, ref string msg, ElementSet elems)
		{
			// Opens the page in the default browser; no Revit document is touched.
			Process.Start("https://qa.calbedex.com/");
			return Result.Succeeded;
		}
	}
}
