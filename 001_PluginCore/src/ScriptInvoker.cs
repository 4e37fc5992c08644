/// <summary>
/// Signature for invoking a script with a context, object arguments and float values.
/// </summary>
internal delegate object ScriptInvoker(ScriptContext context, object[] arguments, float[] values);
