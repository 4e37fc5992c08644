/// <summary>
/// Exposes an untyped enumerator under the distinct name GetEnumerator2.
/// </summary>
internal interface IEnumerableHolder
{
    IEnumeratorBase GetEnumerator2();
}
