/// <summary>
/// Minimal untyped cursor with MoveNext, Current as a method returning object, and Reset.
/// </summary>
internal interface IEnumeratorBase
{
    bool MoveNext();
    object Current();
    void Reset();
}
