/// <summary>
/// Callback with no arguments, raised when work completes.
/// </summary>
public delegate void CompletionHandler();
