/*
 * Describes a building model record with string external and file IDs, three integer IDs for the
 * building, its base and the model itself, and a display name and file name. The properties only
 * read and write their fields; nothing here ties the IDs together or checks them.
 */
using System.Runtime.InteropServices;

namespace PluginCore.Shared.Models;

[ComVisible(false)]
public class BuildingModel
{
    private string _externalID;
    private string _fileID;
    private int _buildingID;
    private int _buildingBaseID;
    private int _buildingModelID;
    private string _name;
    private string _fileName;

    public string ExternalID
    {
        get => _externalID;
        set => _externalID = value;
    }

    public string FileID
    {
        get => _fileID;
        set => _fileID = value;
    }

    public int BuildingID
    {
        get => _buildingID;
        set => _buildingID = value;
    }

    public int BuildingBaseID
    {
        get => _buildingBaseID;
        set => _buildingBaseID = value;
    }

    public int BuildingModelID
    {
        get => _buildingModelID;
        set => _buildingModelID = value;
    }

    public string Name
    {
        get => _name;
        set => _name = value;
    }

    public string FileName
    {
        get => _fileName;
        set => _fileName = value;
    }
}
