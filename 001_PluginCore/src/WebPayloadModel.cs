using PluginCore.Shared.Models;

/// <summary>
/// Web payload carrying a text body plus a free-form Tag.
/// </summary>
public sealed class WebPayloadModel : PluginWeb_AbstractData
{
    private string payloadText;

    public string Tag;

    public string GetPayloadText()
    {
        return this.payloadText;
    }

    public void SetPayloadText(string text)
    {
        this.payloadText = text;
    }
}
