using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace Calbedex.Plugins.Revit
{
	[Transaction(TransactionMode.ReadOnly)]
	[Regeneration(RegenerationOption.Manual)]
	public class Logout : IExternalCommand
	{
		public Result Execute(ExternalCommandData cmdData, ref string msg, ElementSet elems)
		{
			Result result = Result.Succeeded;
			// Logout only calls the bridge's initializer and always reports success.
			CadServiceBridge.InitializeAssembly();

			return result;
		}
	}

	public class ModelValidationAvailability : IExternalCommandAvailability
	{
		public const string MODELVALIDATION_AVAILABILITY_NAME = "Calbedex.Plugins.Revit.ModelValidationAvailability";

		public bool IsCommandAvailable(UIApplication a, CategorySet b)
		{
			// Available only when no add-in host instance exists.
			return !RevitAddinHost.HasInstance();
		}
	}

	public class LogoutAvailability : IExternalCommandAvailability
	{
		public bool IsCommandAvailable(UIApplication a, CategorySet b)
		{
			try
			{
				if (CadServiceBridge.GetCredentials() != null)
				{
					return true;
				}

				return false;
			}
			catch
			{
				// If the credential lookup throws, logout stays enabled so the user can still log
				// out.
				return true;
			}
		}
	}
}
