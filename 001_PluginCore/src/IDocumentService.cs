/*
 * Contract for the host document. It reads zoom, id and properties, finds or adds named items at a
 * position as string pairs, and exports the document to a path. Exports take buttons with either
 * columns or layered BuildOptions, optionally with items and width, height or scale, or go out as
 * a model. It also returns the current or active session.
 */
using System.Collections.Generic;

public interface IDocumentService
{
    double GetZoom();
    string GetDocumentId();
    Dictionary<string, object> GetProperties();
    StringPair FindItemAt(string name, double position);
    StringPair AddItemAt(string name, double position);
    void ExportWithItems(string path, List<StringPair> items, List<ButtonDefinition> buttons, List<ColumnDefinition> columns, double width, double height, double scale);
    void ExportLayersWithItems(string path, List<StringPair> items, List<ButtonDefinition> buttons, List<List<BuildOptions>> layers, double scale);
    void Export(string path, List<ButtonDefinition> buttons, List<ColumnDefinition> columns);
    void ExportLayers(string path, List<ButtonDefinition> buttons, List<List<BuildOptions>> layers, double scale);
    void ExportModel(string path, List<ButtonDefinition> buttons, List<List<BuildOptions>> layers);
    DocumentSession GetSession();
    DocumentSession GetActiveSession();
    void SetDocumentId(string documentId);
}
