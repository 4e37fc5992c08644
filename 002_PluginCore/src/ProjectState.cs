using System.Collections.Generic;
using System.Xml.Linq;

/// <summary>
/// Holds one project's state for upload; the getters and setters only store values and check
/// nothing.
/// </summary>
internal sealed class ProjectState
{
    private string projectName;
    private string projectCode;
    private PluginCore.Shared.Models.BuildingModel building;
    private List<PluginCore.Upload.RPC.Models.PluginWeb_File> uploadedFiles;
    private bool ready;
    private List<System.Xml.Linq.XElement> sectionElements;
    private Vector3D primaryRecord;
    private double threshold;
    private Vector3D secondaryRecord;
    private bool flagged;
    public string ProjectName
    {
        get
        {
            return projectName;
        }
        set
        {
            projectName = value;
        }
    }
    public string ProjectCode
    {
        get
        {
            return projectCode;
        }
        set
        {
            projectCode = value;
        }
    }
    public PluginCore.Shared.Models.BuildingModel Building
    {
        get
        {
            return building;
        }
        set
        {
            building = value;
        }
    }
    public List<PluginCore.Upload.RPC.Models.PluginWeb_File> UploadedFiles
    {
        get
        {
            return uploadedFiles;
        }
        set
        {
            uploadedFiles = value;
        }
    }
    public bool IsReady()
    {
        return ready;
    }
    public void SetReady(bool a)
    {
        ready = a;
    }
    public List<XElement> GetSectionElements()
    {
        return sectionElements;
    }
    public void SetSectionElements(List<XElement> a)
    {
        sectionElements = a;
    }
    public Vector3D PrimaryRecord
    {
        get
        {
            return primaryRecord;
        }
        set
        {
            primaryRecord = value;
        }
    }
    public double Threshold
    {
        get
        {
            return threshold;
        }
        set
        {
            threshold = value;
        }
    }
    public Vector3D SecondaryRecord
    {
        get
        {
            return secondaryRecord;
        }
        set
        {
            secondaryRecord = value;
        }
    }
    public bool IsFlagged()
    {
        return flagged;
    }
    public void SetFlagged(bool a)
    {
        flagged = a;
    }
}
