/// <summary>
/// Format and Parse should round-trip, so Parse(Format(v)) gives back v.
/// </summary>
internal interface IValueConverter2<T>
{
    string Format(T value);
    T Parse(object value);
}
