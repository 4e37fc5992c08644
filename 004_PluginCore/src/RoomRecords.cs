using System.Collections.Generic;
using Autodesk.Revit.DB.Architecture;

public sealed class RoomExportOptions
{
    public string Name;
    public string Code;
    public bool IsEnabled;
    public bool IsDefault;
    public bool IsLocked;
    public string Path;
    public string Format;
}

internal sealed class RoomRecord
{
    public string Id;
    public double Area;
    /// <summary>
    /// These four codes are plain ints, so the type system does not restrict which values they
    /// hold.
    /// </summary>
    public int FloorCode;
    public int ZoneCode;
    public int TypeCode;
    public int StatusCode;
    public double Width;
    public double Depth;
}
