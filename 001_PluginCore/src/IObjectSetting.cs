/// <summary>
/// Setting whose value is held as an untyped object, read and replaced through a get/set pair.
/// </summary>
internal interface IObjectSetting
{
    object GetObject();
    void SetObject(object value);
}
