using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Xml.Linq;
using PluginCore.RPC;
using PluginCore.Shared.Models;
using PluginCore.Upload.RPC.Models;

internal interface IFileExporter
{
    void ExportFiles(List<string> files, string destination);
    bool CustomWindow(string name);
}

internal sealed class LevelContainer
{
    public sealed class LevelData
    {
        public int Id;
        public string Name;
        public string Code;
        public string Description;
        public LevelUserTypeEnum UserType;
        public double? Elevation;
    }
}

/// <summary>
/// The numbers follow the order of the export steps, PROPERTIES through COMPLETE, so compare stages
/// by name and do not insert values that renumber them.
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
