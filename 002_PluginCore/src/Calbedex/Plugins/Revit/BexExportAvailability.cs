using Autodesk.Revit.UI;

namespace Calbedex.Plugins.Revit
{
  /// <summary>
  /// Named by App for the "Box Extraction" button: BexExport exports the active project document,
  /// so the button is enabled only while one is open and it is not a family document.
  /// </summary>
  public class BexExportAvailability : IExternalCommandAvailability
  {
    public bool IsCommandAvailable(UIApplication applicationData, Autodesk.Revit.DB.CategorySet selectedCategories)
    {
      Autodesk.Revit.DB.Document document = applicationData.ActiveUIDocument?.Document;
      return document != null && !document.IsFamilyDocument;
    }
  }
}
