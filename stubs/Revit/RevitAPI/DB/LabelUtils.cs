// Stand-in for the host's Autodesk.Revit.DB.LabelUtils: the user-visible names of built-in values.
namespace Autodesk.Revit.DB
{
    public static class LabelUtils
    {
        /// <summary>The stand-in has no localized labels: a parameter's label is its enum name.</summary>
        public static string GetLabelFor(BuiltInParameter parameter) => parameter.ToString();
        public static string GetLabelFor(BuiltInParameterGroup parameterGroup) => parameterGroup.ToString();
    }
}
