/*
 * Selects and zooms to one Revit element named in a JSON message. The value under one key is
 * either an element id or a string that is matched against each element's IFC GUID parameter. If
 * no element is found, a task dialog reports it and the selection is left unchanged. Otherwise the
 * element becomes the active document's only selection and the view is moved to show it.
 */
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Newtonsoft.Json.Linq;
using PluginCore.Interfaces;

#nullable disable
internal sealed class ModelValidationCommands : IModelValidationCommands
{
    /// <summary>
    /// The predicate for FirstOrDefault; TargetName is set before the search runs, and an element
    /// whose parameter is missing or empty as a string yields null, which never equals a non-null
    /// target.
    /// </summary>
    private sealed class ElementNameMatcher
    {
        public string TargetName;

        internal bool MatchesName(Element element)
        {
            BuiltInParameter parameterId = element is ElementType ? BuiltInParameter.IFC_TYPE_GUID : BuiltInParameter.IFC_GUID;
            Parameter parameter = element.get_Parameter(parameterId);
            string value = parameter == null ? null : parameter.AsString();
            return value == TargetName;
        }
    }

    public void Clash(string nemo_content)
    {
        ElementNameMatcher matcher = new ElementNameMatcher();
        JObject message = JObject.Parse(nemo_content);
        Document doc = RevitAddinHost.UiApplication.ActiveUIDocument.Document;
        // The same string serves both as a possible integer id and as a GUID to match, so the
        // order of the checks below decides which reading wins.
        matcher.TargetName = message[StringResolver.Decode(344086733)].Value<string>();
        int id = 0;
        // A value that parses as an integer is taken only as an element id and is never compared
        // with any GUID, even when no element has that id.
        if (int.TryParse(matcher.TargetName, out id))
        {
            if (doc.GetElement(new ElementId(id)) == null)
            {
                TaskDialog.Show(StringResolver.Decode(344086780), string.Format(StringResolver.Decode(344106772), id), TaskDialogCommonButtons.Ok);
                return;
            }
        }
        else
        {
            using (FilteredElementCollector filteredElementCollector = new FilteredElementCollector(doc))
            {
                // The search is limited to instance elements that are not owned by a view, and it
                // stops at the first match in collector order.
                Element element = filteredElementCollector.WhereElementIsNotElementType().WhereElementIsViewIndependent().FirstOrDefault(matcher.MatchesName);
                if (element != null)
                {
                    id = element.Id.IntegerValue;
                }
                else
                {
                    TaskDialog.Show(StringResolver.Decode(344086780), string.Format(StringResolver.Decode(344106794), matcher.TargetName), TaskDialogCommonButtons.Ok);
                    return;
                }
            }
        }

        List<ElementId> source = new List<ElementId>
        {
            new ElementId(id)
        };
        // Setting the selection replaces whatever was selected before, and ShowElements then
        // brings the same single element into view.
        RevitAddinHost.UiApplication.ActiveUIDocument.Selection.SetElementIds(source);
        RevitAddinHost.UiApplication.ActiveUIDocument.ShowElements(source);
    }
}
