/// <summary>
/// Typed cursor whose T-returning Current hides the untyped one, and which adds Release.
/// </summary>
internal interface IItemEnumerator<T> : IEnumeratorBase, IReleasable
{
    new T Current();
}
