/*
 * Gathers everything a single comment view carries: text, the chosen responsible and responsible
 * group, notified users, status values, deadline, attachments, markups, links, locations and
 * identifiers. All members are plain get/set properties over private fields with no logic, and
 * ComVisible(false) keeps the type from COM. Lists are never created here, so each stays null
 * until a caller assigns it.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.ServiceModel.Description;
using PluginCore;
using System.Runtime.Serialization.Json;
using System.Runtime.InteropServices;

namespace PluginCore.RPC
{
  [ComVisible(false)]
  public class BoxViewComment
  {
    private string m_Title;
    public string Title { get { return m_Title; } set { m_Title = value; } }
    private string m_Description;
    public string Description { get { return m_Description; } set { m_Description = value; } }
    /// <summary>
    /// SelectedResponsible and SelectedResponsibleGroup are independent references, and nothing
    /// here keeps the chosen person in step with the chosen group.
    /// </summary>
    private BoxReviewFlowResponsible m_SelectedResponsible;
    public BoxReviewFlowResponsible SelectedResponsible { get { return m_SelectedResponsible; } set { m_SelectedResponsible = value; } }
    private BoxCommentResponsibleGroup m_SelectedResponsibleGroup;
    public BoxCommentResponsibleGroup SelectedResponsibleGroup { get { return m_SelectedResponsibleGroup; } set { m_SelectedResponsibleGroup = value; } }
    private List<BoxCommentNotifiedUser> m_NotifiedUsers;
    public List<BoxCommentNotifiedUser> NotifiedUsers { get { return m_NotifiedUsers; } set { m_NotifiedUsers = value; } }
    /// <summary>
    /// Two separate status values are kept, one of type CommentGroupFlowStatusTypeEnum and one of
    /// type WEB_CommentStatus; setting one does not change the other.
    /// </summary>
    private CommentGroupFlowStatusTypeEnum m_Status;
    public CommentGroupFlowStatusTypeEnum Status { get { return m_Status; } set { m_Status = value; } }
    private WEB_CommentStatus m_BoxCommentStatus;
    public WEB_CommentStatus BoxCommentStatus { get { return m_BoxCommentStatus; } set { m_BoxCommentStatus = value; } }
    /// <summary>
    /// Nullable, so a comment can have no deadline.
    /// </summary>
    private DateTime? m_Deadline;
    public DateTime? Deadline { get { return m_Deadline; } set { m_Deadline = value; } }
    private List<PostTaskPhoto> m_Photos;
    public List<PostTaskPhoto> Photos { get { return m_Photos; } set { m_Photos = value; } }
    private List<Property> m_Properties;
    public List<Property> Properties { get { return m_Properties; } set { m_Properties = value; } }
    private List<DrawingMarkup> m_Markups;
    public List<DrawingMarkup> Markups { get { return m_Markups; } set { m_Markups = value; } }
    /// <summary>
    /// LinkedComments holds link items, while AddedCommentLinks and RemovedCommentLinks hold plain
    /// int identifiers; the three lists are separate and nothing here reconciles them.
    /// </summary>
    private List<WEB_TaskLinkItem> m_LinkedComments;
    public List<WEB_TaskLinkItem> LinkedComments { get { return m_LinkedComments; } set { m_LinkedComments = value; } }
    private List<int> m_AddedCommentLinks;
    public List<int> AddedCommentLinks { get { return m_AddedCommentLinks; } set { m_AddedCommentLinks = value; } }
    private List<int> m_RemovedCommentLinks;
    public List<int> RemovedCommentLinks { get { return m_RemovedCommentLinks; } set { m_RemovedCommentLinks = value; } }
    private List<BoxCommentLocationModel> m_Locations;
    public List<BoxCommentLocationModel> Locations { get { return m_Locations; } set { m_Locations = value; } }
    private string m_LocationName;
    public string LocationName { get { return m_LocationName; } set { m_LocationName = value; } }
    /// <summary>
    /// A plain int, so it reads zero when unset, unlike the nullable PackageID, CommentID and
    /// TypeID.
    /// </summary>
    private int m_AreaFileRevisionID;
    public int AreaFileRevisionID { get { return m_AreaFileRevisionID; } set { m_AreaFileRevisionID = value; } }
    private int? m_PackageID;
    public int? PackageID { get { return m_PackageID; } set { m_PackageID = value; } }
    private string m_BcfGuid;
    public string BcfGuid { get { return m_BcfGuid; } set { m_BcfGuid = value; } }
    private string m_BCFFilename;
    public string BCFFilename { get { return m_BCFFilename; } set { m_BCFFilename = value; } }
    private int? m_CommentID;
    public int? CommentID { get { return m_CommentID; } set { m_CommentID = value; } }
    /// <summary>
    /// Defaults to false when not assigned.
    /// </summary>
    private bool m_FromRevit;
    public bool FromRevit { get { return m_FromRevit; } set { m_FromRevit = value; } }
    private int? m_TypeID;
    public int? TypeID { get { return m_TypeID; } set { m_TypeID = value; } }
  }
}
