/*
 * Holds a mutable source name, target name and path, all set by the primary constructor; the names
 * are read and changed through get/set methods and the path through a property, with no checks on
 * any value.
 */
using Autodesk.Revit.UI;
using PluginCore.Shared.Models;

#nullable disable

internal sealed class ConfigEntry(string sourceName, string targetName, string path)
{
    private string _sourceName = sourceName;
    private string _targetName = targetName;        
    private string _path = path;

    public string GetSourceName()
    {
        return _sourceName;
    }

    public void SetSourceName(string value)
    {
        _sourceName = value;
    }

    public string GetTargetName()
    {
        return _targetName;
    }

    public void SetTargetName(string value)
    {
        _targetName = value;
    }

    public string Path
    {
        get => _path;
        set => _path = value;
    }
}
