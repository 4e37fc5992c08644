/*
 * Data holder describing one building model: two string identifiers (external and file), three
 * integer IDs for the building, its base and the model, plus a display name and file name.
 * BuildingSelectorCommands and BuildingSelectorFMCommands receive this type in CanCommit and
 * Commit. Values are only stored and returned, with nothing checked.
 */
using System.Runtime.InteropServices;

namespace PluginCore.Shared.Models
{
  [ComVisible(false)]
  public class BuildingModel
  {
    private string _externalId;
    private string _fileId;
    /// <summary>
    /// The three int IDs default to 0 until assigned. A new instance therefore reads as building 0,
    /// base 0, model 0.
    /// </summary>
    private int _buildingId;
    private int _buildingBaseId;
    private int _buildingModelId;
    private string _name;
    private string _fileName;

    public string ExternalID
    {
      get
      {
        return this._externalId;
      }
      set
      {
        this._externalId = value;
      }
    }

    /// <summary>
    /// FileID is a string, unlike the int IDs below, so it is compared as text wherever it is
    /// matched.
    /// </summary>
    public string FileID
    {
      get
      {
        return this._fileId;
      }
      set
      {
        this._fileId = value;
      }
    }

    public int BuildingID
    {
      get
      {
        return this._buildingId;
      }
      set
      {
        this._buildingId = value;
      }
    }

    public int BuildingBaseID
    {
      get
      {
        return this._buildingBaseId;
      }
      set
      {
        this._buildingBaseId = value;
      }
    }

    public int BuildingModelID
    {
      get
      {
        return this._buildingModelId;
      }
      set
      {
        this._buildingModelId = value;
      }
    }

    public string Name
    {
      get
      {
        return this._name;
      }
      set
      {
        this._name = value;
      }
    }

    /// <summary>
    /// FileName is separate from Name, and neither is derived from the other.
    /// </summary>
    public string FileName
    {
      get
      {
        return this._fileName;
      }
      set
      {
        this._fileName = value;
      }
    }
  }
}
