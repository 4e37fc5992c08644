/*
 * Declares plain data carriers: status event arguments, a linked tree node, an export job record,
 * small enums and a completion delegate. No type here has behaviour; every field is set directly.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

[ComVisible(false)]
public sealed class StatusEventArgs : EventArgs
{
    /// <summary>
    /// IsComplete and HasErrors are independent flags, so a handler can see a completed status that
    /// still has errors.
    /// </summary>
    public bool IsComplete;
    public bool HasErrors;
    public ExportResult Result;
    public string Message;
}

internal enum TypeKind
{
    Class = 0,
    Enum = 1,
}

/// <summary>
/// The NullableContext and Nullable attributes hold the compiler's nullable metadata for this
/// type; the arguments are kept as they are.
/// </summary>
[NullableContext(2)]
[Nullable(0)]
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
    /// The five TreeNode links are plain references with no code keeping them consistent, so
    /// relinking a node means setting each one by hand.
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

public delegate void CompletionHandler();

internal enum ImageFormat
{
    Unknown = 0,
    Jpg = 1,
    Png = 2,
}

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

internal sealed class ExportJob
{
    public string JobName;
    public List<ExportStep> Steps;
    /// <summary>
    /// The four job flags are separate booleans; setting one does not clear another, so code that
    /// moves a job along must update each.
    /// </summary>
    public bool IsQueued;
    public bool IsRunning;
    public ExportStatus2 Status;
    public string Message;
    public bool IsFailed;
    public bool IsComplete;
}
