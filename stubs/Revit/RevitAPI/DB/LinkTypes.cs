// Part of the Revit stand-in: the types of linked models and linked CAD files.
namespace Autodesk.Revit.DB
{
    public class RevitLinkType : ElementType
    {
    }

    public class CADLinkType : ElementType
    {
    }
}
