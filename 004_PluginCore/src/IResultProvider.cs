/// <summary>
/// Contract for a type that returns its result as an IBasicEnumerator.
/// </summary>
internal interface IResultProvider
{
    IBasicEnumerator GetResult();
}
