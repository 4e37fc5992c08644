internal sealed class ModelMetadata
{
    public string Id;
    public string Title;
    public string Author;
    public string Version;
    public string Description;
    public string Url;
    public string Checksum;
}
