/// <summary>
/// Untyped get and set box for a single object value.
/// </summary>
internal interface IValueHolder
{
    object GetValue();
    void SetValue(object value);
}
