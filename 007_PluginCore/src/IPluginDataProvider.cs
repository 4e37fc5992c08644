/*
 * A contract through which plugin code pulls typed lists and names from the host, reads XML
 * elements, and loads a document from a path.
 */
using System.Collections.Generic;
using System.Xml.Linq;

internal interface IPluginDataProvider
{
    List<DrawingInfo3> GetUnits();
    List<PluginWebPayload> GetViews();
    List<DrawingSheet> GetLayers();
    List<SheetFilterTag> GetSheets();
    List<BuildingLevel> GetFamilies();
    List<ExportRequestData> GetRooms();
    List<string> GetNames();
    string ResolveName(string first, string second);
    /// <summary>
    /// Returns the elements and also passes back an origin vector and a scale through out
    /// parameters.
    /// </summary>
    List<XElement> ReadElements(out Vector3D origin, out double scale);
    Vector3D GetMetadata();
    LocationPostData LoadDocument(string path);
}
