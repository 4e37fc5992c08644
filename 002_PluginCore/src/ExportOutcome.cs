/// <summary>
/// The outcome of an export run. The export loops read it by number: 4 (Exported) asks for another
/// round of settings, 1 (Failed) and 3 (Success) release the session with the log attached.
/// Cancelled is 4: the package step gives it, where a window can be shown again, after telling
/// the user why the settings won't do.
/// Info, Message, Completed and Complete are the other names of Success: ElementRequest.Create
/// gives a finished export Info, and BuildPreviewWindow takes it for success as Completed.
/// </summary>
public enum ExportOutcome
{
    Failed = 1,
    Cancelled = 4,
    Success = 3,
    Info = Success,
    Message = Success,
    Completed = Success,
    Complete = Completed,
    Exported = 4,
    Error = 6,
    Unauthorized = 8
}
