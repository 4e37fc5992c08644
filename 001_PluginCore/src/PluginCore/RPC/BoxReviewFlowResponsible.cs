/*
 * Holds one candidate responsible in a review flow: display texts, an optional site user ID, a
 * group ID, company, email and two flags. It is a plain mutable data object whose properties pass
 * values straight through. BoxCommentResponsibleGroup and BoxViewComment hold instances of it.
 */
namespace PluginCore.RPC;

using System.Runtime.InteropServices;

[ComVisible(false)]
public class BoxReviewFlowResponsible
{
    /// <summary>
    /// Like every field here, it starts at its default (false, null or 0) because no constructor or
    /// initializer sets it.
    /// </summary>
    private bool isSpecificPersonInGroup;
    private string primaryText;
    private string secondaryText;
    /// <summary>
    /// Nullable, unlike groupID, so an entry can carry no user ID at all. Read it with HasValue
    /// rather than comparing it to 0.
    /// </summary>
    private int? siteUserID;
    /// <summary>
    /// A plain int, so an instance never assigned a group reads as 0 rather than null.
    /// </summary>
    private int groupID;
    private string company;
    private string email;
    /// <summary>
    /// Stored separately from the other flag. Nothing here stops both from being true at once.
    /// </summary>
    private bool isProjectPlanningManager;

    public bool IsSpecificPersonInGroup
    {
        get { return this.isSpecificPersonInGroup; }
        set { this.isSpecificPersonInGroup = value; }
    }

    public string PrimaryText
    {
        get { return this.primaryText; }
        set { this.primaryText = value; }
    }

    public string SecondaryText
    {
        get { return this.secondaryText; }
        set { this.secondaryText = value; }
    }

    public int? SiteUserID
    {
        get { return this.siteUserID; }
        set { this.siteUserID = value; }
    }

    public int GroupID
    {
        get { return this.groupID; }
        set { this.groupID = value; }
    }

    public string Company
    {
        get { return this.company; }
        set { this.company = value; }
    }

    public string Email
    {
        get { return this.email; }
        set { this.email = value; }
    }

    public bool IsProjectPlanningManager
    {
        get { return this.isProjectPlanningManager; }
        set { this.isProjectPlanningManager = value; }
    }
}
