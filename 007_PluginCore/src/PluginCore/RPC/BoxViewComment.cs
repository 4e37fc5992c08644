/*
 * Describes one comment as exchanged over the RPC layer. It holds title and description, an
 * assigned responsible person or group, and notified users. It also holds flow and web status, a
 * deadline, photos, properties, drawing markups, comment links, locations, and references to a
 * drawing revision, a package and BCF data. Every property is a bare getter and setter over a
 * private field, so the class imposes no rules between members; callers fill it and read it back.
 * Reference-typed members, including all seven lists, start as null on a new instance.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace PluginCore.RPC
{
    [ComVisible(false)]
    public class BoxViewComment
    {
        private String _title;
        private String _description;
        /// <summary>
        /// The single responsible and the responsible group are stored separately; nothing here
        /// stops both, or neither, from being set.
        /// </summary>
        private BoxReviewFlowResponsible _selectedResponsible;
        private BoxCommentResponsibleGroup _selectedResponsibleGroup;
        private List<BoxCommentNotifiedUser> _notifiedUsers;
        /// <summary>
        /// Status and BoxCommentStatus use different enum types and are not kept in step by this
        /// class; an unset enum field holds its zero value.
        /// </summary>
        private CommentGroupFlowStatusTypeEnum _status;
        private WEB_CommentStatus _boxCommentStatus;
        /// <summary>
        /// Null means no deadline was given.
        /// </summary>
        private DateTime? _deadline;
        private List<PostTaskPhoto> _photos;
        private List<Property> _properties;
        private List<DrawingMarkup> _markups;
        /// <summary>
        /// Holds full link items, while the two lists that follow, named as additions and removals,
        /// hold bare integer IDs. The class does not reconcile the three lists, so the same ID
        /// could appear in both the added and removed lists.
        /// </summary>
        private List<WEB_TaskLinkItem> _linkedComments;
        private List<int> _addedCommentLinks;
        private List<int> _removedCommentLinks;
        private List<BoxCommentLocationModel> _locations;
        private String _locationName;
        /// <summary>
        /// A plain int, so an unset revision reads as 0, whereas PackageID and CommentID below are
        /// nullable and read as null when unset.
        /// </summary>
        private int _areaFileRevisionID;
        private int? _packageId;
        /// <summary>
        /// Both BCF values are plain strings with no format check here.
        /// </summary>
        private String _bcfGuid;
        private String _bcfFilename;
        private int? _commentId;
        /// <summary>
        /// Defaults to false on a new instance.
        /// </summary>
        private bool _fromRevit;
        /// <summary>
        /// Nullable; stays null when no type ID is supplied.
        /// </summary>
        private int? _typeId;

        public String Title
        {
            get { return _title; }
            set { _title = value; }
        }
        public String Description
        {
            get { return _description; }
            set { _description = value; }
        }
        public BoxReviewFlowResponsible SelectedResponsible
        {
            get { return _selectedResponsible; }
            set { _selectedResponsible = value; }
        }
        public BoxCommentResponsibleGroup SelectedResponsibleGroup
        {
            get { return _selectedResponsibleGroup; }
            set { _selectedResponsibleGroup = value; }
        }
        public List<BoxCommentNotifiedUser> NotifiedUsers
        {
            get { return _notifiedUsers; }
            set { _notifiedUsers = value; }
        }
        public CommentGroupFlowStatusTypeEnum Status
        {
            get { return _status; }
            set { _status = value; }
        }
        public WEB_CommentStatus BoxCommentStatus
        {
            get { return _boxCommentStatus; }
            set { _boxCommentStatus = value; }
        }
        public DateTime? Deadline
        {
            get { return _deadline; }
            set { _deadline = value; }
        }
        public List<PostTaskPhoto> Photos
        {
            get { return _photos; }
            set { _photos = value; }
        }
        public List<Property> Properties
        {
            get { return _properties; }
            set { _properties = value; }
        }
        public List<DrawingMarkup> Markups
        {
            get { return _markups; }
            set { _markups = value; }
        }
        public List<WEB_TaskLinkItem> LinkedComments
        {
            get { return _linkedComments; }
            set { _linkedComments = value; }
        }
        public List<int> AddedCommentLinks
        {
            get { return _addedCommentLinks; }
            set { _addedCommentLinks = value; }
        }
        public List<int> RemovedCommentLinks
        {
            get { return _removedCommentLinks; }
            set { _removedCommentLinks = value; }
        }
        public List<BoxCommentLocationModel> Locations
        {
            get { return _locations; }
            set { _locations = value; }
        }
        public String LocationName
        {
            get { return _locationName; }
            set { _locationName = value; }
        }
        public int AreaFileRevisionID
        {
            get { return _areaFileRevisionID; }
            set { _areaFileRevisionID = value; }
        }
        public int? PackageID
        {
            get { return _packageId; }
            set { _packageId = value; }
        }
        public String BcfGuid
        {
            get { return _bcfGuid; }
            set { _bcfGuid = value; }
        }
        public String BCFFilename
        {
            get { return _bcfFilename; }
            set { _bcfFilename = value; }
        }
        public int? CommentID
        {
            get { return _commentId; }
            set { _commentId = value; }
        }
        public bool FromRevit
        {
            get { return _fromRevit; }
            set { _fromRevit = value; }
        }
        public int? TypeID
        {
            get { return _typeId; }
            set { _typeId = value; }
        }
    }
}
