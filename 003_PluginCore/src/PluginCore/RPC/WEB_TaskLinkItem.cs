/*
 * Data holder for one entry in a task-link list: the comment it refers to, title, type text,
 * whether it is linked, description, status text and a usage enum. The properties only store and
 * return values, with no validation or cross-field rules.
 */
using System.Runtime.InteropServices;

namespace PluginCore.RPC
{
  [ComVisible(false)]
  public class WEB_TaskLinkItem
  {
    private int _commentID;
    private string _title;
    private string _type;
    private bool _linked;
    private string _description;
    private string _status;
    private CommentTypeUsageEnum _usage;

    public int CommentID
    {
      get
      {
        return this._commentID;
      }
      set
      {
        this._commentID = value;
      }
    }

    public string Title
    {
      get
      {
        return this._title;
      }
      set
      {
        this._title = value;
      }
    }

    public string Type
    {
      get
      {
        return this._type;
      }
      set
      {
        this._type = value;
      }
    }

    /// <summary>
    /// Linked is a stored flag only. Setting it does not change CommentID or any other member.
    /// </summary>
    public bool Linked
    {
      get
      {
        return this._linked;
      }
      set
      {
        this._linked = value;
      }
    }

    public string Description
    {
      get
      {
        return this._description;
      }
      set
      {
        this._description = value;
      }
    }

    public string Status
    {
      get
      {
        return this._status;
      }
      set
      {
        this._status = value;
      }
    }

    /// <summary>
    /// The property is named TypeUsage while its field is _usage. It holds an enum value that is
    /// kept separately from the string Type above, and the class does not keep the two in step.
    /// </summary>
    public CommentTypeUsageEnum TypeUsage
    {
      get
      {
        return this._usage;
      }
      set
      {
        this._usage = value;
      }
    }
  }
}
