internal interface IIterableSource<T> : IIterationSource
{
    IValueProvider<T> GetEnumerator();
}
