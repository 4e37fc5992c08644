/*
 * Gathers everything about one comment for display or posting: text, the chosen responsible and
 * responsible group, notified users, two status values, deadline, photos, properties, markups,
 * links, locations and identifiers. It is a plain mutable data object with pass-through properties
 * and no checks. All list fields start null, so a consumer must check each one or assign it before
 * use.
 */
namespace PluginCore.RPC;

using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

[ComVisible(false)]
public class BoxViewComment
{
    private string title;
    private string description;
    /// <summary>
    /// Kept apart from selectedResponsibleGroup. Both can be set, or both can be null, because
    /// nothing here ties them together.
    /// </summary>
    private BoxReviewFlowResponsible selectedResponsible;
    private BoxCommentResponsibleGroup selectedResponsibleGroup;
    private List<BoxCommentNotifiedUser> notifiedUsers;
    /// <summary>
    /// Two status fields of different enum types, CommentGroupFlowStatusTypeEnum and
    /// WEB_CommentStatus, are stored independently. Setting one never updates the other.
    /// </summary>
    private CommentGroupFlowStatusTypeEnum status;
    private WEB_CommentStatus boxCommentStatus;
    /// <summary>
    /// Nullable, so "no deadline" is null rather than a default DateTime.
    /// </summary>
    private DateTime? deadline;
    private List<PostTaskPhoto> photos;
    private List<Property> properties;
    private List<DrawingMarkup> markups;
    /// <summary>
    /// Holds full link items. The two int lists below hold only IDs and are separate lists that
    /// this class never reconciles with this one.
    /// </summary>
    private List<WEB_TaskLinkItem> linkedComments;
    /// <summary>
    /// Null until assigned, like removedCommentLinks. Nothing here prevents the same ID from
    /// appearing in both lists.
    /// </summary>
    private List<int> addedCommentLinks;
    private List<int> removedCommentLinks;
    /// <summary>
    /// A list of location models stored alongside a single locationName string. The two are not
    /// kept in step by this class.
    /// </summary>
    private List<BoxCommentLocationModel> locations;
    private string locationName;
    /// <summary>
    /// A plain int that defaults to 0, while packageID below is nullable and defaults to null.
    /// </summary>
    private int areaFileRevisionID;
    private int? packageID;
    private string bcfGuid;
    private string bcfFilename;
    /// <summary>
    /// Nullable, so an unset comment ID reads as null instead of 0.
    /// </summary>
    private int? commentID;
    /// <summary>
    /// False unless a caller sets it, since there is no initializer.
    /// </summary>
    private bool fromRevit;
    /// <summary>
    /// Nullable like commentID, so it stays null when no type is given.
    /// </summary>
    private int? typeID;

    public string Title
    {
        get { return this.title; }
        set { this.title = value; }
    }

    public string Description
    {
        get { return this.description; }
        set { this.description = value; }
    }

    public BoxReviewFlowResponsible SelectedResponsible
    {
        get { return this.selectedResponsible; }
        set { this.selectedResponsible = value; }
    }

    public BoxCommentResponsibleGroup SelectedResponsibleGroup
    {
        get { return this.selectedResponsibleGroup; }
        set { this.selectedResponsibleGroup = value; }
    }

    public List<BoxCommentNotifiedUser> NotifiedUsers
    {
        get { return this.notifiedUsers; }
        set { this.notifiedUsers = value; }
    }

    public CommentGroupFlowStatusTypeEnum Status
    {
        get { return this.status; }
        set { this.status = value; }
    }

    public WEB_CommentStatus BoxCommentStatus
    {
        get { return this.boxCommentStatus; }
        set { this.boxCommentStatus = value; }
    }

    public DateTime? Deadline
    {
        get { return this.deadline; }
        set { this.deadline = value; }
    }

    public List<PostTaskPhoto> Photos
    {
        get { return this.photos; }
        set { this.photos = value; }
    }

    public List<Property> Properties
    {
        get { return this.properties; }
        set { this.properties = value; }
    }

    public List<DrawingMarkup> Markups
    {
        get { return this.markups; }
        set { this.markups = value; }
    }

    public List<WEB_TaskLinkItem> LinkedComments
    {
        get { return this.linkedComments; }
        set { this.linkedComments = value; }
    }

    public List<int> AddedCommentLinks
    {
        get { return this.addedCommentLinks; }
        set { this.addedCommentLinks = value; }
    }

    public List<int> RemovedCommentLinks
    {
        get { return this.removedCommentLinks; }
        set { this.removedCommentLinks = value; }
    }

    public List<BoxCommentLocationModel> Locations
    {
        get { return this.locations; }
        set { this.locations = value; }
    }

    public string LocationName
    {
        get { return this.locationName; }
        set { this.locationName = value; }
    }

    public int AreaFileRevisionID
    {
        get { return this.areaFileRevisionID; }
        set { this.areaFileRevisionID = value; }
    }

    public int? PackageID
    {
        get { return this.packageID; }
        set { this.packageID = value; }
    }

    public string BcfGuid
    {
        get { return this.bcfGuid; }
        set { this.bcfGuid = value; }
    }

    public string BCFFilename
    {
        get { return this.bcfFilename; }
        set { this.bcfFilename = value; }
    }

    public int? CommentID
    {
        get { return this.commentID; }
        set { this.commentID = value; }
    }

    public bool FromRevit
    {
        get { return this.fromRevit; }
        set { this.fromRevit = value; }
    }

    public int? TypeID
    {
        get { return this.typeID; }
        set { this.typeID = value; }
    }
}
