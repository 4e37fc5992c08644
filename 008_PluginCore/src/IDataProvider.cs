/*
 * Data source contract returning lists of levels, rooms, doors, windows, areas, columns and tags,
 * plus code lookup with a fallback and location payloads.
 */
using System.Collections.Generic;
using System.Xml.Linq;

internal interface IDataProvider
{
    List<LevelItem2> GetLevels();
    List<RoomItem> GetRooms();
    List<DoorItem> GetDoors();
    List<WindowItem> GetWindows();
    List<AreaItem> GetAreas();
    List<ItemFlags> GetColumns();
    List<string> GetTags();
    string ResolveCode(string key, string fallback);
    /// <summary>
    /// Returns XML elements and also yields an origin vector and an angle through out parameters.
    /// </summary>
    List<XElement> ReadXmlElements(out Vector3 origin, out double angle);
    Vector3 GetHeader();
    LocationImagePayload GetLocation(string id);
}
