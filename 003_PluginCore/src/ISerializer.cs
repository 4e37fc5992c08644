// Moved out of Interface.Primary.cs.

internal interface ISerializer<T>
{
    string Serialize(T value);
    T Deserialize(object value);
}
