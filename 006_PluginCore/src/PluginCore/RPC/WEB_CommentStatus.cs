/*
 * Describes one comment status within a project as a plain data object: ID, owning project ID,
 * name, color string, ordering value, status type, and flags for default and deleted. Every
 * property just reads or writes its backing field, with no checks or defaults beyond those of the
 * field types.
 */
using System.Runtime.InteropServices;

namespace PluginCore.RPC;

[ComVisible(false)]
public class WEB_CommentStatus
{
    private int _id;
    private int _projectId;
    private string _name;
    private string _color;
    private int _ordering;
    private CommentStatusTypeEnum _commentStatusType;
    private bool _isDefault;
    private bool _isDeleted;

    public int ID
    {
        get => _id;
        set => _id = value;
    }

    public int ProjectID
    {
        get => _projectId;
        set => _projectId = value;
    }

    public string Name
    {
        get => _name;
        set => _name = value;
    }

    public string Color
    {
        get => _color;
        set => _color = value;
    }

    public int Ordering
    {
        get => _ordering;
        set => _ordering = value;
    }

    public CommentStatusTypeEnum CommentStatusType
    {
        get => _commentStatusType;
        set => _commentStatusType = value;
    }

    public bool IsDefault
    {
        get => _isDefault;
        set => _isDefault = value;
    }

    /// <summary>
    /// Deletion is recorded only as this flag; the object itself stays intact.
    /// </summary>
    public bool IsDeleted
    {
        get => _isDeleted;
        set => _isDeleted = value;
    }
}
