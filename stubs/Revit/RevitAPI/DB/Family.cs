// Part of the Revit stand-in: Family, FamilySymbol, the family editor's FamilyManager and
// FamilyParameter. A family symbol names its family in the model file: familyId="id".
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace Autodesk.Revit.DB
{
    public class Family : Element
    {
        internal Document familyDocument;
    }

    public class FamilySymbol : ElementType
    {
        int familyId = -1;
        public Family Family => Document?.GetElement(new ElementId(familyId)) as Family;
        internal override void Read(XElement x) { base.Read(x); familyId = int.TryParse((string)x.Attribute("familyId"), out var id) ? id : -1; }
    }

    public class FamilyParameter
    {
        internal FamilyParameter(InternalDefinition definition, bool isInstance) { Definition = definition; IsInstance = isInstance; }
        public Definition Definition { get; }
        public bool IsInstance { get; }
    }

    /// <summary>The parameters of a family document.</summary>
    public class FamilyManager
    {
        readonly List<FamilyParameter> parameters = new List<FamilyParameter>();
        public FamilyParameter get_Parameter(string name) => parameters.FirstOrDefault(p => p.Definition.Name == name);

        public FamilyParameter AddParameter(string parameterName, BuiltInParameterGroup parameterGroup, ParameterType parameterType, bool isInstance)
        {
            if (get_Parameter(parameterName) != null)
                throw new Autodesk.Revit.Exceptions.ArgumentException("The family already has a parameter of that name.");
            var p = new FamilyParameter(new InternalDefinition(parameterName, BuiltInParameter.INVALID) { ParameterType = parameterType, ParameterGroup = parameterGroup }, isInstance);
            parameters.Add(p);
            return p;
        }
    }
}
