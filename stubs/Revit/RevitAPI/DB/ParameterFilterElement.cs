// Stand-in for the host's Autodesk.Revit.DB.ParameterFilterElement: a view filter element.
namespace Autodesk.Revit.DB
{
    public class ParameterFilterElement : Element
    {
    }
}
