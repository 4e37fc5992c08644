using System.Collections.Generic;
using Autodesk.Revit.DB.Architecture;

/// <summary>
/// Same shape as IRoomExporter but typed for report parameters and sheets.
/// </summary>
public interface IRoomReportExporter
{
    double GetElevation();
    string GetName();
    Dictionary<string, object> GetProperties();
    void SetProperty(string name, string value);
    ReportParameter CreateParameter(string name, double value);
    void AddRoom(Room room, string name, List<ReportParameter> parameters, List<ReportSheet> sheets, List<FxSlotHolder> items, double x, double y, double z);
    void AddRoom(string name, List<ReportParameter> parameters, List<ReportSheet> sheets, List<List<BuildOptions>> options, double value);
    void WriteSheet(string name, List<ReportSheet> sheets, List<List<BuildOptions>> options, double value);
    void WriteSheet(string name, string title, int index, double value, List<ReportSheet> sheets, List<FxSlotHolder> items);
    ParentItemList GetRootItem();
    ParentItemList GetParentItem();
    void Export(string path);
}
