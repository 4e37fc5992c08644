/*
 * Declares small global-namespace types for the plugin: settings holders, geometry and room
 * measurements, a three-way list split, export event arguments, and contracts for state,
 * initialization and async retrieval. IStateProvider hands out an IStateHandler, which reports
 * whether state exists, returns it typed only as object, and clears it.
 */
using System; // Include System namespace to use the Action class type
using System.Collections.Generic;
using System.Xml.Linq;

internal interface IStateProvider
{
    IStateHandler GetStateHandler();
}

public delegate void StatusCallback();


internal sealed class FolderSettings
{
    public string RootFolder;
    public string ModelFolder;
    public string OutputFolder;
    public string TempFolder;
    public string ArchiveFolder;
    public string LogFolder;
    public string ConfigFolder;
}

internal interface IInitializable
{
    void Initialize();
}

public sealed class ViewSettings
{
    public string ViewName;
    public string ViewId;
    public bool IsVisible;
    public bool IsLocked;
    public bool IsDefault;
    public string Template;
    public string Notes;
}

/// <summary>
/// A struct, so assignment and argument passing copy X and Y, and default(Point2D) is (0, 0).
/// </summary>
public struct Point2D
{
    public double X;
    public double Y;
}

internal sealed class PageLayout
{
    public string PaperName;
    public double Scale;
    public int Columns;
    public int Rows;
    public int Orientation;
    public int Copies;
    public double Width;
    public double Height;
}

internal interface IStateHandler
{
    bool HasState();
    object GetState();
    void ResetState();
}

internal interface IAsyncProvider<T>
{
    System.Threading.Tasks.Task<T> GetAsync();
}

/// <summary>
/// Each of the three lists starts null until assigned.
/// </summary>
internal sealed class Partitions<T>
{
    public List<T> First;
    public List<T> Second;
    public List<T> Third;
}

internal sealed class TagGroup
{
    public string Name;
    public List<string> Tags;
}

internal sealed class ExportEventArgs : System.EventArgs
{
    /// <summary>
    /// Independent bools, so both can be false at once.
    /// </summary>
    public bool IsSuccess;
    public bool IsCancelled;
}

internal sealed class RoomDimensions
{
    public string RoomName;
    public string RoomNumber;
    public double Area;
    public double Perimeter;
    public double Height;
    public double Volume;
    /// <summary>
    /// Nullable, unlike the measured values above, so null marks an absent bound or limit rather
    /// than 0.
    /// </summary>
    public double? LowerBound;
    public double? UpperBound;
    public double? Offset;
    public double? MinValue;
    public double? MaxValue;
}

internal sealed class ProjectionTransform
{
    public double OffsetX;
    public double OffsetY;
    public double Scale;
    public double Rotation;
    /// <summary>
    /// GridProjection adds OffsetX and OffsetY, multiplies by Scale, rotates by Rotation (radians)
    /// and, when SwapAxes is true, swaps the axes.
    /// </summary>
    public bool SwapAxes;
}
