// Part of the Revit stand-in: view graphic overrides (OverrideGraphicSettings), fill patterns, filter
// rules and model lines. The stand-in model sets no overrides: a view gives empty settings.
using System.Collections.Generic;
using System.Xml.Linq;

namespace Autodesk.Revit.DB
{
    public class OverrideGraphicSettings
    {
        public bool IsValidObject => true;
        public Color ProjectionLineColor { get; internal set; }
        public Color ProjectionFillColor { get; internal set; }
        public bool IsProjectionFillPatternVisible { get; internal set; } = true;
        public ElementId ProjectionFillPatternId { get; internal set; } = ElementId.InvalidElementId;
        public int Transparency { get; internal set; }
    }

    public class FillPattern
    {
        internal FillPattern(bool solid) { IsSolidFill = solid; }
        public bool IsSolidFill { get; }
    }

    /// <summary>A fill pattern element; the model file marks the solid fill with solid="true".</summary>
    public class FillPatternElement : Element
    {
        bool solid;
        public FillPattern GetFillPattern() => new FillPattern(solid);
        internal override void Read(XElement x) { solid = (bool?)x.Attribute("solid") ?? false; }
    }

    public abstract class FilterRule
    {
        public abstract bool ElementPasses(Element element);
    }

    public class ModelLine : Element
    {
    }
}
