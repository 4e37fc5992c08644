/*
 * Defines an external command that logs the user out through AuthService. It also defines
 * availability checks: logout stays enabled while a token is present, and model validation stays
 * enabled while CommandGate is not blocked.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace Calbedex.Plugins.Revit
{	
	/// <summary>
	/// Logs the user out
	/// </summary>
	[Regeneration(RegenerationOption.Manual)]
	[Transaction(TransactionMode.ReadOnly)]
	public class Logout : IExternalCommand
	{
		public Result Execute( ExternalCommandData cmdData, ref string msg, ElementSet elems )
		{			
			AuthService.Logout();																					
			return Result.Succeeded;
		}
	}
	
	public class LogoutAvailability : IExternalCommandAvailability
	{
		public bool IsCommandAvailable( UIApplication a, CategorySet b )
		{										
			try{				
				return AuthService.GetToken() != null;
			}catch{
				// If reading the token throws, the command stays available rather than being
				// disabled.
				return true;
			}			
		}		
	}		
	
	public class ModelValidationAvailability : IExternalCommandAvailability
	{
		public const string MODELVALIDATION_AVAILABILITY_NAME = "Calbedex.Plugins.Revit.ModelValidationAvailability";
		
		public bool IsCommandAvailable( UIApplication a, CategorySet b ) => !CommandGate.IsBlocked();
	}
}
