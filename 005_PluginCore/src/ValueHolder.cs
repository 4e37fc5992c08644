/// <summary>
/// Holds one int and one object, each read and written through its own getter and setter with no
/// checks.
/// </summary>
internal sealed class ValueHolder
{
    private int intValue;
    private object objectValue;

    public int GetIntValue()
    {
        return intValue;
    }

    public void SetIntValue(int value)
    {
        intValue = value;
    }

    public object GetObjectValue()
    {
        return objectValue;
    }

    public void SetObjectValue(object value)
    {
        objectValue = value;
    }
}
