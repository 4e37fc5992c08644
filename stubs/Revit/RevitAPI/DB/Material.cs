// Stand-in for the host's Autodesk.Revit.DB.Material: a material element with its shading colour.
using System.Xml.Linq;

namespace Autodesk.Revit.DB
{
    public class Material : Element
    {
        public Color Color { get; set; }
        public int Transparency { get; set; }
        public int Shininess { get; set; }
        public int Smoothness { get; set; }
    }
}
