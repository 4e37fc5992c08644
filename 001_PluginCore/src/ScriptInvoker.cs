/// <summary>
/// Delegate taking a Vector3 context, object arguments and float values, and returning an object.
/// </summary>
internal delegate object ScriptInvoker(Vector3 context, object[] arguments, float[] values);
