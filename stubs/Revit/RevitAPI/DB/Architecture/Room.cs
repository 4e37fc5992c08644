// Stand-in for the host's Autodesk.Revit.DB.Architecture.Room: a room element of the model.
namespace Autodesk.Revit.DB.Architecture
{
    public class Room : SpatialElement
    {
        public double BaseOffset => baseOffset;
        public double UnboundedHeight => height;
    }
}
