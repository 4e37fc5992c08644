/// <summary>
/// Project summary: name, description, owner, region string, and active, shared and archived flags.
/// </summary>
public sealed class ProjectInfo
{
    public string Name;
    public string Description;
    public bool IsActive;
    public bool IsShared;
    public bool IsArchived;
    public string Owner;
    public string Region;
}
