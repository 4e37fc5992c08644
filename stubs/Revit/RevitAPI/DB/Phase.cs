// Part of the Revit stand-in: Autodesk.Revit.DB.Phase and DesignOption, elements a room can name.
namespace Autodesk.Revit.DB
{
    public class Phase : Element
    {
    }

    public class DesignOption : Element
    {
        public bool IsPrimary { get; internal set; }
    }
}
