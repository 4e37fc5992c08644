internal interface IValueConverter<T>
{
    string ToText(T value);
    T FromObject(object value);
}
