// Stand-in for the host's Autodesk.Revit.DB.ViewPlacementOnSheetStatus: whether a view is shown on a sheet.
namespace Autodesk.Revit.DB
{
    public enum ViewPlacementOnSheetStatus { NotApplicable, NotPlaced, PartiallyPlaced, CompletelyPlaced }
}
