/*
 * Carries one task-link entry tied to a comment: the comment ID, title, type and status as
 * strings, a description, a linked flag and a type-usage value. All properties are pass-through
 * accessors over private fields.
 */
using System.Runtime.InteropServices;

namespace PluginCore.RPC;

[ComVisible(false)]
public class WEB_TaskLinkItem
{
    private int _commentId;
    private string _title;
    private string _type;
    private bool _linked;
    private string _description;
    private string _status;
    private CommentTypeUsageEnum _typeUsage;

    public int CommentID
    {
        get => _commentId;
        set => _commentId = value;
    }

    public string Title
    {
        get => _title;
        set => _title = value;
    }

    /// <summary>
    /// Type is a free string, separate from the enum value held in TypeUsage.
    /// </summary>
    public string Type
    {
        get => _type;
        set => _type = value;
    }

    public bool Linked
    {
        get => _linked;
        set => _linked = value;
    }

    public string Description
    {
        get => _description;
        set => _description = value;
    }

    public string Status
    {
        get => _status;
        set => _status = value;
    }

    public CommentTypeUsageEnum TypeUsage
    {
        get => _typeUsage;
        set => _typeUsage = value;
    }
}
