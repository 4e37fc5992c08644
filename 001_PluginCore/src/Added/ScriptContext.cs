/// <summary>
/// The context a ScriptInvoker is called with; declared nowhere in the first commit, and no line
/// reads a member of it.
/// </summary>
internal sealed class ScriptContext
{
}
