public sealed class UploadOptions
{
    public string title;
    public string description;
    public bool isEnabled;
    public bool isVisible;
    public bool isRequired;
    public string category;
    public string tag;
}
