/*
 * Selects and zooms to one element in the active Revit document, found from one field of a JSON
 * request. The field holds either a numeric element id or an IFC GUID string. A number is checked
 * against the document directly. Any other text is looked up by scanning elements for a matching
 * IFC GUID parameter. If no element is found, a task dialog reports it and the selection is left
 * unchanged.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Newtonsoft.Json.Linq;
using PluginCore.Interfaces;
using System.Collections.Generic;
using System.Linq;

internal sealed class ElementSelector : IModelValidationCommands
{
    public void Clash(string json)
    {
        JObject jObject = JObject.Parse(json);
        Document doc = RevitViewerHost.UiApplication.ActiveUIDocument.Document;
        string str = jObject[StringTable.cxg(-417525901)].Value<string>();
        // Any text that parses as an int is treated as an id, so a GUID made only of digits never
        // reaches the GUID search.
        if (int.TryParse(str, out int num))
        {
            if (doc.GetElement(new ElementId(num)) == null)
            {
                TaskDialog.Show(StringTable.cxg(-417525950), string.Format(StringTable.cxg(-417468246), num), TaskDialogCommonButtons.Ok);
                return;
            }
        }
        else
        {
            Element element;
            using (FilteredElementCollector filteredElementCollector = new FilteredElementCollector(doc))
            {
                // Only non-type, view-independent elements are scanned, and the first match wins
                // if several share a GUID.
                element = filteredElementCollector.WhereElementIsNotElementType().
                    WhereElementIsViewIndependent().FirstOrDefault(candidate =>
                {
                    BuiltInParameter p = candidate is ElementType
                        ? BuiltInParameter.IFC_TYPE_GUID
                        : BuiltInParameter.IFC_GUID;

                    // An element without the parameter gives null through ?. and is skipped rather
                    // than throwing.
                    return candidate.get_Parameter(p)?.AsString() == str;
                });
            }
            if (element != null)
            {
                num = element.Id.IntegerValue;
            }
            else
            {
                TaskDialog.Show(StringTable.cxg(-417525950), string.Format(StringTable.cxg(-417468268), str), TaskDialogCommonButtons.Ok);
                return;
            }
        }
        // SetElementIds replaces the whole current selection with this one id, and ShowElements
        // then brings it into view.
        List<ElementId> elementId = new List<ElementId>() { new ElementId(num) };
        RevitViewerHost.UiApplication.ActiveUIDocument.Selection.SetElementIds(elementId);
        RevitViewerHost.UiApplication.ActiveUIDocument.ShowElements(elementId);
    }
}
