/// <summary>
/// Converts a T to a string and builds a T back from an untyped object.
/// </summary>
internal interface IConverter<T>
{
    string Serialize(T value);
    T Deserialize(object value);
}
