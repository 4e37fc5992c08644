/// <summary>
/// Callback that takes no arguments and returns nothing, for invoking a single action.
/// </summary>
public delegate void ActionHandler();
