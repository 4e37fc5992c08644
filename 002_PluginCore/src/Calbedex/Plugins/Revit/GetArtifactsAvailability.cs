using Autodesk.Revit.UI;

namespace Calbedex.Plugins.Revit
{
  /// <summary>
  /// Named by App for the "Box Artifacts" button: the artifacts come from the user's box, so the
  /// button is enabled, as ChangeProjectAvailability is, only while credentials are stored.
  /// </summary>
  public class GetArtifactsAvailability : IExternalCommandAvailability
  {
    public bool IsCommandAvailable(UIApplication a, Autodesk.Revit.DB.CategorySet b)
    {
      return CadServiceBridge.GetCredentials() != null;
    }
  }
}
