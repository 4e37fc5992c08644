using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

/// <summary>
/// Values are set explicitly, so numbers stay stable if members are reordered.
/// </summary>
internal enum ElementKind : int
{
    Class = 0,
    Enum = 1,
}

[ComVisible(false)]
public sealed class ChangeEventArgs : EventArgs
{
    /// <summary>
    /// Public fields, not properties, so consumers read and write them directly.
    /// </summary>
    public bool isSelected;
    public bool isVisible;
    public ViewSiteState changedItem;
    public string changeDescription;
}

public sealed class UploadOptions
{
    public string title;
    public string description;
    public bool isEnabled;
    public bool isVisible;
    public bool isRequired;
    public string category;
    public string tag;
}

internal sealed class ModelPayload
{
    public byte[] rawData;
    public FloatVector3[] items;
    public int[] indices;
    public Float2[] entries;
    public BoundingBox4 header;
    public ContextInfo metadata;
}

internal sealed class ExportSettings2
{
    public string outputPath;
    public List<ColumnDefinition> entries;
    public bool includeHidden;
    public bool flatten;
    public ParameterDescriptor format;
    public string prefix;
    public bool overwrite;
    public bool verbose;
}

internal sealed class LevelContainer
{
    /// <summary>
    /// Nested record for one level; elevation is nullable, so a level may have no height given.
    /// </summary>
    public sealed class LevelRecord
    {
        public int levelId;
        public string levelName;
        public string levelCode;
        public string levelDescription;
        public PluginCore.RPC.LevelUserTypeEnum userType;
        public Nullable<double> elevation;
    }
}
