/// <summary>
/// Stages are listed in the order an export runs, from properties through uploading to completion;
/// code that compares stages by value depends on that order, so a new stage must go in its place in
/// the sequence.
/// </summary>
public enum BuildStage
{
    NONE,
    PROPERTIES,
    EXPORTROOMS,
    EXPORTVIEWS,
    EXPORT3D,
    VALIDATION_COMPLEXITY,
    EXPORTSHEETS,
    PACKAGING,
    UPLOADING,
    BOXUPLOADING,
    VALIDATING,
    COMPLETE
}
