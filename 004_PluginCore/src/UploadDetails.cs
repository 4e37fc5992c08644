/*
 * Carries an upload's ID, file path and file name through get and set method pairs on the shared
 * data base type; values are stored without checks.
 */
using PluginCore.Shared.Models;

public sealed class UploadDetails : PluginWeb_AbstractData
{
    private int id;

    private string filePath;

    private string fileName;

    public int GetId()
    {
        return this.id;
    }

    public void SetId(int value)
    {
        this.id = value;
    }

    public string GetFilePath()
    {
        return this.filePath;
    }

    public void SetFilePath(string value)
    {
        this.filePath = value;
    }

    public string GetFileName()
    {
        return this.fileName;
    }

    public void SetFileName(string value)
    {
        this.fileName = value;
    }
}
