// Stand-in for the host's Autodesk.Revit.DB.Options: what Element.get_Geometry is asked for.
namespace Autodesk.Revit.DB
{
    public class Options
    {
        public View View { get; set; }
        public bool ComputeReferences { get; set; }
        public bool IncludeNonVisibleObjects { get; set; }
    }
}
