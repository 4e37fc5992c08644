/// <summary>
/// Numeric order follows the export pipeline, from properties through uploading to validating and
/// complete, so code comparing stages by value relies on this ordering.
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
    COMPLETE = 11
}
