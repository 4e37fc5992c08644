using System.Collections.Generic;

internal sealed class SnapshotContext
{
    public string Label;
    public string Path;
    public string Key;
    public string Tag;
    public Double2 Options;
    public PathBuffer Source;
    public Context Context;
    public bool IsEnabled;
    public ProjectionTransform State;

    public SnapshotContext( string label, string path, string key, string tag, Double2 options, PathBuffer source, Context context, bool isEnabled, ProjectionTransform state )
    {
        Label = label;
        Path = path;
        Key = key;
        Tag = tag;
        Options = options;
        Source = source;
        Context = context;
        IsEnabled = isEnabled;
        State = state;
    }

    public void CaptureState( MeasurementSet xmlLastCheck )
    {
        State = new ProjectionTransform();
        // Copies the measurement values onto a new transform, replacing any earlier State. Rotation keeps
        // the default of a new ProjectionTransform.
        State.Scale = xmlLastCheck.GetMargin();
        State.SwapAxes = xmlLastCheck.IsLocked();
        State.OffsetY = xmlLastCheck.GetDensity();
        State.OffsetX = xmlLastCheck.GetTolerance();
        State.SwapAxes = xmlLastCheck.IsLocked();
    }
}

internal sealed class FileScanResult
{
    public List<SheetElement> Items;
    public List<DrawingLoader.PageLink> Files;
    public List<KeyValuePair<Glyph, int>> IndexedItems;
    public Dictionary<string, FileAttachment> ItemsByKey;
    public DrawingLoader.filetypes FileTypes;

    public FileScanResult( List<SheetElement> allObjects, List<DrawingLoader.PageLink> errors, List<KeyValuePair<Glyph, int>> nonNullOrEmptyExternalIdObjectFileLocations, Dictionary<string, FileAttachment> allSharedParameters, DrawingLoader.filetypes filetype )
    {
        this.Items = allObjects;
        this.Files = errors;
        this.IndexedItems = nonNullOrEmptyExternalIdObjectFileLocations;
        this.ItemsByKey = allSharedParameters;
        this.FileTypes = filetype;
    }

    public FileScanResult( string fileLocation, bool includeFamilyGuids, bool ignoreExtraEnergyAndEquipmentParameters, bool dontCheckForRelatedSpace, bool bbToPolyCurve, bool checkFilesForRelatedObjects, Dictionary<string, string[]> efLookUp, bool throwExceptionOnMissingSystemCategoryFiles, bool disabledHighlightingForRemovedElements, DrawingLoader.filetypes filetype = DrawingLoader.filetypes.unknown )
    {
        this.ItemsByKey = new Dictionary<string, FileAttachment>();

        int _totalConstructionElementCount;

        var z = DrawingLoader.ParseDrawing( fileLocation, includeFamilyGuids,
            ignoreExtraEnergyAndEquipmentParameters, dontCheckForRelatedSpace, out FileTypes, out _totalConstructionElementCount, bbToPolyCurve, checkFilesForRelatedObjects, efLookUp, null, true, true, false, throwExceptionOnMissingSystemCategoryFiles, disabledHighlightingForRemovedElements );
        Items = z[0].Entities;
        IndexedItems = new List<KeyValuePair<Glyph, int>>();
        // The list index is stored with each glyph, so IndexedItems points back to positions in
        // Items.
        for ( int i = 0; i < Items.Count; i++ )
        {
            var glyph = ( object )Items[i] as Glyph;
            // Only glyphs with a non-empty label are indexed.
            if ( glyph != null && glyph.Label != null && glyph.Label != string.Empty )
            {
                this.IndexedItems.Add( new KeyValuePair<Glyph, int>( glyph, i ) );
            }

            var asp = ( object )Items[i] as FileAttachment;
            if ( asp?.FileName != null && asp.FileName != string.Empty )
            {
                // Duplicate file names overwrite earlier entries, so the last attachment with a
                // given name wins.
                this.ItemsByKey[asp.FileName] = asp;
            }
        }
        // Overwrites the file type reported by ParseDrawing with the parameter, unless it is
        // unknown.
        if ( filetype != DrawingLoader.filetypes.unknown ) this.FileTypes = filetype;
    }
}
