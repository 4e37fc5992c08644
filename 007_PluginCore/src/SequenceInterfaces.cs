/// <summary>
/// A typed sequence whose enumerator combines a ready check, a reset and a refresh with a typed
/// current value that hides the object-returning one.
/// </summary>
internal interface ITypedSequence<T> : IResultProvider
{
    ITypedEnumerator<T> GetEnumerator();
}

internal interface IRecordState
{
    bool IsReady();
    object GetCurrentValue();
    void Reset();
}

internal interface ITypedEnumerator<T> : IRecordState, IRefreshable
{
    new T GetCurrentValue();
}

internal interface IRefreshable
{
    void Refresh();
}
