using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

internal sealed class ImportBatch
{
    public string BatchName;
    public List<string> BatchFiles;
}

internal sealed class RoomMetrics
{
    public string RoomNumber;
    public string RoomName;
    public double Area;
    public double Perimeter;
    public double Height;
    public double Volume;
    /// <summary>
    /// Nullable limits mean no constraint is set for that bound.
    /// </summary>
    public double? MinArea;
    public double? MaxArea;
    public double? MinHeight;
    public double? MaxHeight;
    public double? TargetArea;
}

[ComVisible(false)]
public sealed class StatusEventArgs : EventArgs
{
    public bool IsComplete;
    public bool HasErrors;
    public ExportResult Result;
    public string Message;
}

internal sealed class SpaceRecord
{
    public string Code;
    public double Area;
    public int FloorIndex;
    public int Rows;
    public int Columns;
    public int Sequence;
    public double Width;
    public double Depth;
}

internal sealed class ModelEntry
{
    public string Id;
    public string Name;
    public string Path;
    public RoomMetrics Metrics;
    public ImportBatch Batch;
}

internal enum TypeKind
{
    Class = 0,
    Enum = 1,
}

public sealed class CloudDataItem : PluginCore.Shared.Models.PluginWeb_AbstractData
{
    public bool IsSelected;
    public bool IsReadOnly;
}

/// <summary>
/// Kind and BinaryData attributes drive external handling of this type; the arguments are kept as
/// they are.
/// </summary>
[Kind(2)]
[BinaryData(0)]
internal sealed class TreeNode
{
    public ModelSource Start;
    public ModelSource End;
    public long Ticks;
    public double Score;
    public int Depth;
    public int Index;
    public int Priority;
    public ModelOwner Style;
    /// <summary>
    /// Parent, sibling and child links form a doubly linked tree; updating one side without the
    /// other leaves it inconsistent.
    /// </summary>
    public TreeNode Parent;
    public TreeNode Previous;
    public TreeNode Next;
    public TreeNode First;
    public TreeNode Last;
    public NodeOwner Owner;
    public LayerInfo Layer;
    internal bool IsDirty;
    internal NodeContext Context;
}

internal sealed class SelectionEventArgs : EventArgs
{
    public bool IsSelected;
    public bool IsConfirmed;
}

public sealed class ProjectDetails
{
    public string ProjectCode;
    public string ProjectName;
    public bool IsActive;
    public bool IsArchived;
    public bool IsShared;
    public string Address;
    public string Notes;
}

public delegate void CompletionHandler();

internal sealed class ModelMetadata
{
    public string Id;
    public string Title;
    public string Author;
    public string Version;
    public string Description;
    public string Url;
    public string Checksum;
}

internal sealed class SectionBounds
{
    public double MinX;
    public double MinY;
    public double MinZ;
    public double Scale;
    public bool IsVisible;
}

internal sealed class ProjectBundle
{
    public List<ModelEntry> Models;
    public List<SheetRecord> Sheets;
}

internal sealed class SheetGroup
{
    public string Title;
    public List<SheetItem> Items;
    public bool IsExpanded;
    public bool IsVisible;
    public SheetItem Leader;
    public string Key;
}

internal sealed class ViewRect
{
    public double Left;
    public double Top;
    public double Right;
    public double Bottom;
}

internal sealed class GroupedList<T>
{
    public List<T> Primary;
    public List<T> Secondary;
    public List<T> Tertiary;
}

internal enum ImageFormat
{
    Unknown = 0,
    Jpg = 1,
    Png = 2,
}

internal sealed class SheetRecord
{
    public string SheetId;
    public string Title;
    public string Number;
    public List<SpaceRecord> Spaces;
    public Thumbnail Thumbnail;
}

public delegate void SelectionChangedHandler(object sender, TaggedValue value);

/// <summary>
/// Numeric values give the order of stages in an export; new stages must keep existing numbers
/// stable.
/// </summary>
public enum ExportStage
{
    NONE = 0,
    PROPERTIES = 1,
    EXPORTROOMS = 2,
    EXPORTVIEWS = 3,
    EXPORT3D = 4,
    VALIDATION_COMPLEXITY = 5,
    EXPORTSHEETS = 6,
    PACKAGING = 7,
    UPLOADING = 8,
    BOXUPLOADING = 9,
    VALIDATING = 10,
    COMPLETE = 11,
}

/// <summary>
/// Holds the password as plain text in memory; lifetime should be kept short.
/// </summary>
internal sealed class CredentialPair
{
    public string UserName;
    public string Password;
}

internal sealed class ModelPackage
{
    /// <summary>
    /// Offsets index into Payload, so both must be replaced together.
    /// </summary>
    public byte[] Payload;
    public Part[] Parts;
    public int[] Offsets;
    public Attachment[] Attachments;
    public BoundingBox Header;
    public Footer Footer;
}

[ComVisible(false)]
public sealed class LocationImageBundle
{
    public PluginCore.RPC.PostLocationImage Image;
    public List<PluginCore.RPC.KeyValueStringString> Attributes;
}

internal sealed class ExportJob
{
    public string JobName;
    public List<ExportStep> Steps;
    public bool IsQueued;
    public bool IsRunning;
    public ExportStatus2 Status;
    public string Message;
    public bool IsFailed;
    public bool IsComplete;
}
