/// <summary>
/// Frees resources held by the implementer.
/// </summary>
internal interface IReleasable
{
    void Release();
}
