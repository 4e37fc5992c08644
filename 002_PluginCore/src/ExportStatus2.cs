/// <summary>
/// The outcome of an export run. The export loops read it by number: 4 (Exported) asks for another
/// round of settings, 1 (Failed) and 3 (Success) release the session with the log attached.
/// Complete is the other parts' name for Completed.
/// </summary>
public enum ExportStatus2
{
    Info = 0,
    Failed = 1,
    Cancelled = 2,
    Success = 3,
    Exported = 4,
    Completed = 5,
    Complete = Completed,
    Error = 6,
    Message = 7,
    Unauthorized = 8
}
