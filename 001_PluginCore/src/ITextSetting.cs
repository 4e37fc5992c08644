/// <summary>
/// Setting whose value is held as text, read and replaced through a get/set pair.
/// </summary>
internal interface ITextSetting
{
    string GetText();
    void SetText(string text);
}
