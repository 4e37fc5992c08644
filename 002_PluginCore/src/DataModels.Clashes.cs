using System.Collections.Generic;

public sealed class ExportOptions
{
    public string FileName;
    public string FolderPath;
    public bool IncludeImages;
    public bool IncludeHidden;
    public bool Overwrite;
    public string Template;
    public string Suffix;
}

internal sealed class ProjectInfo
{
    public string Name;
    public string Number;
    public string Address;
    public string City;
    public string Country;
    public string PostCode;
    public string Client;
}

internal sealed class LabelSet
{
    public string Name;
    public List<string> Tags;
}

