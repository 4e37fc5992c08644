internal interface IValueHolder
{
    object GetValue();
    void SetValue(object value);
}
