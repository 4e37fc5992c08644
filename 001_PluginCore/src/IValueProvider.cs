/// <summary>
/// Refreshable iterator that redeclares Current as the typed T with new, hiding any inherited
/// Current for callers using this interface.
/// </summary>
internal interface IValueProvider<T> : IIterator, IRefreshable
{
    new T Current
    {
        get;
    }
}
