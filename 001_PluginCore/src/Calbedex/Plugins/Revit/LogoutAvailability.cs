using Autodesk.Revit.UI;
using Autodesk.Revit.DB;

namespace Calbedex.Plugins.Revit {
    /// <summary>
    // Defines methods and properties related to the availability of the Revit Context menu command.
    // </summary>
    public class LogoutAvailability : IExternalCommandAvailability {
        public bool IsCommandAvailable(UIApplication a, CategorySet b) {
			try {
				// Available only while a session exists.
				if (SessionManager.GetSession() != null) {
					return true;
				}

				return false;
			}
			catch {
				//always return true - deactivate logout, when CalbedexViewer is loading/not loaded yet
				return true;
			}
        }
    }
}
