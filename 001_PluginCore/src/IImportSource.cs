using System.Collections.Generic;
using System.Xml.Linq;

internal interface IImportSource
{
    List<ExportOptions> GetExportOptions();
    List<Level2> GetLevels();
    List<ProjectRecord> GetRooms();
    List<RoomRecord> GetSheets();
    List<LevelRecord> GetLevelRecords();
    List<CloudDataItem> GetDataItems();
    List<string> GetFileNames();
    string ResolvePath(string basePath, string name);
    /// <summary>
    /// Returns origin and rotation angle alongside the parsed elements.
    /// </summary>
    List<XElement> ParseXml(out Vector3 origin, out double angle);
    Vector3 GetOrigin();
    LocationImageBundle GetLocationImage(string id);
}
