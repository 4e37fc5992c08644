/// <summary>
/// Typed enumerable that still offers the untyped enumerator inherited from IEnumerableHolder.
/// </summary>
internal interface IEnumerableOf<T> : IEnumerableHolder
{
    IItemEnumerator<T> GetEnumerator();
}
