/*
 * Data holder for one comment status in a project: ID, owning project ID, display name, colour
 * string, sort position, status type and default/deleted flags. Every member is a plain get/set
 * pair over a private field, with no checks or derived values.
 */
using System.Runtime.InteropServices;

namespace PluginCore.RPC
{
  [ComVisible(false)]
  public class WEB_CommentStatus
  {
    private int _id;
    private int _projectID;
    private string _name;
    private string _color;
    private int _ordering;
    private CommentStatusTypeEnum _commentStatusType;
    private bool _isDefault;
    private bool _isDeleted;

    public int ID
    {
      get
      {
        return this._id;
      }
      set
      {
        this._id = value;
      }
    }

    public int ProjectID
    {
      get
      {
        return this._projectID;
      }
      set
      {
        this._projectID = value;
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
    /// Colour is kept as an arbitrary string. Its format is not parsed or checked here.
    /// </summary>
    public string Color
    {
      get
      {
        return this._color;
      }
      set
      {
        this._color = value;
      }
    }

    /// <summary>
    /// Ordering takes any int, including negatives and duplicates. Only callers that sort by it
    /// give it meaning.
    /// </summary>
    public int Ordering
    {
      get
      {
        return this._ordering;
      }
      set
      {
        this._ordering = value;
      }
    }

    public CommentStatusTypeEnum CommentStatusType
    {
      get
      {
        return this._commentStatusType;
      }
      set
      {
        this._commentStatusType = value;
      }
    }

    /// <summary>
    /// IsDefault and IsDeleted are set independently. The class does not stop a status from being
    /// both default and deleted, or several statuses from being default.
    /// </summary>
    public bool IsDefault
    {
      get
      {
        return this._isDefault;
      }
      set
      {
        this._isDefault = value;
      }
    }

    public bool IsDeleted
    {
      get
      {
        return this._isDeleted;
      }
      set
      {
        this._isDeleted = value;
      }
    }
  }
}
