/*
 * Holds one responsible group for a comment: its type, numeric ID, name, category, member list and
 * a warning flag. Each property only reads or writes its backing field, with no checks.
 * ComVisible(false) keeps the type out of COM interop even if the assembly is COM-visible.
 */
namespace PluginCore.RPC;

using System.Collections.Generic;
using System.Runtime.InteropServices;

[ComVisible(false)]
public class BoxCommentResponsibleGroup
{
    private BoxCommentResponsibleEnum type;
    private int id;
    private string name;
    private string category;
    /// <summary>
    /// Null on a new instance until a list is assigned. The getter hands out the same list object,
    /// so adding to or removing from it changes this group's members directly.
    /// </summary>
    private List<BoxReviewFlowResponsible> responsibles;
    private bool showWarning;

    public BoxCommentResponsibleEnum Type
    {
        get { return this.type; }
        set { this.type = value; }
    }

    public int ID
    {
        get { return this.id; }
        set { this.id = value; }
    }

    public string Name
    {
        get { return this.name; }
        set { this.name = value; }
    }

    public string Category
    {
        get { return this.category; }
        set { this.category = value; }
    }

    public List<BoxReviewFlowResponsible> Responsibles
    {
        get { return this.responsibles; }
        set { this.responsibles = value; }
    }

    /// <summary>
    /// Defaults to false on a new instance, since nothing sets it at construction.
    /// </summary>
    public bool ShowWarning
    {
        get { return this.showWarning; }
        set { this.showWarning = value; }
    }
}
