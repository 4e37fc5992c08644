/// <summary>
/// Callback taking a Vector3 context, object arguments and float values, and returning an object.
/// </summary>
internal delegate object ScriptCallback(Vector3 context, object[] args, float[] values);
