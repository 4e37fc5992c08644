// Stand-in for the host's Autodesk.Revit.DB.ViewFamilyType and ElementTypeGroup: the element type
// that new views are made from, and the groups a document keeps a default type for.
namespace Autodesk.Revit.DB
{
    public enum ElementTypeGroup { ViewType3D }

    public class ViewFamilyType : ElementType
    {
    }
}
