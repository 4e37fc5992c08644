internal interface ISerializer<T>
{
    string Serialize(T value);
    T Deserialize(object value);
}
