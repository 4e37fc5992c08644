// Stand-in for the host's Autodesk.Revit.DB.Element: an element of the stand-in model, with
// its parameters, read from the model file (see Document.Open).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace Autodesk.Revit.DB
{
    public class Element : IDisposable
    {
        internal readonly List<Parameter> parameters = new List<Parameter>();

        public ElementId Id { get; internal set; }
        public virtual string Name { get; set; } = "";
        public Document Document { get; internal set; }
        public Category Category { get; internal set; }
        public string UniqueId { get; internal set; }
        public ElementId LevelId { get; internal set; } = ElementId.InvalidElementId;
        public bool IsValidObject => Document != null && Document.GetElement(Id) == this;
        public ParameterSet Parameters => new ParameterSet(parameters);

        /// <summary>Reads this element's own attributes from the model file.</summary>
        internal virtual void Read(XElement x) { }

        internal Parameter AddParameter(string name, StorageType type, object value, BuiltInParameter builtIn = BuiltInParameter.INVALID)
        {
            var p = new Parameter(this, name, type, value, builtIn);
            parameters.Add(p);
            return p;
        }

        public Parameter get_Parameter(BuiltInParameter parameterId) => parameters.FirstOrDefault(p => p.BuiltIn == parameterId && parameterId != BuiltInParameter.INVALID);
        public Parameter get_Parameter(Guid guid) => parameters.FirstOrDefault(p => p.GUID == guid);
        public ElementId GetTypeId() => TypeId ?? ElementId.InvalidElementId;
        internal ElementId TypeId { get; set; }
        public virtual BoundingBoxXYZ get_BoundingBox(View view) => BoundingBox;
        internal BoundingBoxXYZ BoundingBox { get; set; }
        public void Dispose() { }
        /// <summary>No element is hidden for good in the stand-in model: the model file holds no
        /// hidden state.</summary>
        public bool IsHidden(View view) => false;
        /// <summary>Model elements have geometry; views, levels, element types and elements
        /// without a model category have none.</summary>
        public GeometryElement get_Geometry(Options options) =>
            Category != null && Category.CategoryType == CategoryType.Model && !(this is View) && !(this is ElementType) && !(this is Level)
                ? new GeometryElement(this) : null;
    
        /// <summary>Model and annotation elements can be hidden in a view; views, levels' own view and element types cannot.</summary>
        public bool CanBeHidden(View view) => Category != null && !(this is View) && !(this is ElementType);
        public ParameterMap ParametersMap => new ParameterMap(parameters);
        public Location Location { get; internal set; }
        /// <summary>The phase and design option the element's parameters name (none when it has no such parameter).</summary>
        public ElementId CreatedPhaseId => get_Parameter(BuiltInParameter.PHASE_CREATED)?.AsElementId() ?? ElementId.InvalidElementId;
        public DesignOption DesignOption => Document?.GetElement(get_Parameter(BuiltInParameter.DESIGN_OPTION_ID)?.AsElementId()) as DesignOption;
    }
}
