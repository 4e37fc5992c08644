/// <summary>
/// A data record that adds a public Description and a string value reached through GetValue and
/// SetValue.
/// </summary>
public sealed class WebAbstractRecord : PluginCore.Shared.Models.PluginWeb_AbstractData
{
    private string _value;

    public string Description;

    public string GetValue()
    {
        return _value;
    }

    public void SetValue(string value)
    {
        _value = value;
    }
}
