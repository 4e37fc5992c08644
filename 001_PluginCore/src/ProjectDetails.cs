public sealed class ProjectDetails
{
    public string ProjectCode;
    public string ProjectName;
    public bool IsActive;
    public bool IsArchived;
    public bool IsShared;
    public string Address;
    public string Notes;
}
