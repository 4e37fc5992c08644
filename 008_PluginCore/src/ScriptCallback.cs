/// <summary>
/// Receives both object arguments and float values.
/// </summary>
internal delegate object ScriptCallback(ScriptContext context, object[] args, float[] values);
