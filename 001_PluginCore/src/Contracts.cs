/*
 * Declares three contracts and nothing that implements them: an exporter that takes rooms, sheets,
 * parameters and options and writes to a path, a wizard page with enter and leave calls, and a
 * committer over generic item and result types.
 */
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Xml.Linq;
using Autodesk.Revit.DB.Architecture;

public interface IRoomExporter
{
    double GetElevation();
    string GetName();
    Dictionary<string, object> GetProperties();
    void SetProperty(string name, string value);
    RoomParameter CreateParameter(string name, double value);
    void AddRoom(Room room, string name, List<RoomParameter> parameters, List<RoomSheet> sheets, List<RoomSheetItem> items, double x, double y, double z);
    void AddRoom(string name, List<RoomParameter> parameters, List<RoomSheet> sheets, List<List<BuildOptions>> options, double value);
    void WriteSheet(string name, List<RoomSheet> sheets, List<List<BuildOptions>> options, double value);
    void WriteSheet(string name, string title, int index, double value, List<RoomSheet> sheets, List<RoomSheetItem> items);
    RootItemList GetRootItem();
    RootItemList GetParentItem();
    void Export(string path);
}

internal interface IWizardPage
{
    /// <summary>
    /// Options has only a setter, so a page receives export options but nothing can read them back
    /// through this interface.
    /// </summary>
    App.Revit.Ui.ExportOptions Options { set; }
    string Title { get; }
    bool NextEnabled { get; }
    bool SkipPage { get; }
    void OnEnter();
    void OnLeave();
}

internal interface ICommitter<TItem, TResult>
{
    void Commit(TItem item);
    bool CanCommit(TItem item);
    TResult Initialize();
}
