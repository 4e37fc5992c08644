/*
 * Gathers everything about a single comment view in one mutable object: texts, the chosen
 * responsible and responsible group, notified users, status values, deadline, photos, properties,
 * markups, links, locations and several IDs. Every property is a plain read/write of a private
 * field. No list is created up front, so each starts null. Nothing keeps related members
 * consistent, for example SelectedResponsible and SelectedResponsibleGroup.Responsibles.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.ServiceModel;
using System.Xml.Serialization;
namespace PluginCore.RPC
{
    [ComVisible(false)]
    public class BoxViewComment
    {
        private string _title;
        public string Title
        {
            get { return _title; }
            set { _title = value; }
        }
        private string _description;

        public string Description
        {
            get { return _description; }
            set { _description = value; }
        }
        /// <summary>
        /// A single BoxReviewFlowResponsible. It is stored apart from the group below, so nothing
        /// here checks that it belongs to that group's Responsibles list.
        /// </summary>
        private BoxReviewFlowResponsible _selectedResponsible;
        public BoxReviewFlowResponsible SelectedResponsible
        {
            get { return _selectedResponsible; }
            set { _selectedResponsible = value; }
        }
        private BoxCommentResponsibleGroup _selectedResponsibleGroup;
        public BoxCommentResponsibleGroup SelectedResponsibleGroup
        {
            get { return _selectedResponsibleGroup; }
            set { _selectedResponsibleGroup = value; }
        }
        /// <summary>
        /// Like Photos, Properties, Markups, LinkedComments and Locations, this list starts null
        /// rather than empty, so callers must check for null before they iterate or add.
        /// </summary>
        private List<BoxCommentNotifiedUser> _notifiedUsers;
        public List<BoxCommentNotifiedUser> NotifiedUsers
        {
            get { return _notifiedUsers; }
            set { _notifiedUsers = value; }
        }

        /// <summary>
        /// Status and BoxCommentStatus are two separate enum fields. Each one starts at its type's
        /// zero value, and neither is derived from the other.
        /// </summary>
        private CommentGroupFlowStatusTypeEnum _status;

        public CommentGroupFlowStatusTypeEnum Status
        {
            get { return _status; }
            set { _status = value; }
        }

        private WEB_CommentStatus _boxCommentStatus;

        public WEB_CommentStatus BoxCommentStatus
        {
            get { return _boxCommentStatus; }
            set { _boxCommentStatus = value; }
        }
        /// <summary>
        /// Null means the comment has no deadline. A set value is kept exactly as given, with no
        /// time zone change.
        /// </summary>
        private DateTime? _deadline;
        public DateTime? Deadline
        {
            get { return _deadline; }
            set { _deadline = value; }
        }
        private List<PostTaskPhoto> _photos;
        public List<PostTaskPhoto> Photos
        {
            get { return _photos; }
            set { _photos = value; }
        }
        private List<Property> _properties;
        public List<Property> Properties
        {
            get { return _properties; }
            set { _properties = value; }
        }
        private List<DrawingMarkup> _markups;
        public List<DrawingMarkup> Markups
        {
            get { return _markups; }
            set { _markups = value; }
        }
        private List<WEB_TaskLinkItem> _linkedComments;
        public List<WEB_TaskLinkItem> LinkedComments
        {
            get { return _linkedComments; }
            set { _linkedComments = value; }
        }
        /// <summary>
        /// A list of plain int IDs, separate from RemovedCommentLinks and LinkedComments. Nothing
        /// here stops the same ID from appearing in both the added and the removed list.
        /// </summary>
        private List<int> _addedCommentLinks;
        public List<int> AddedCommentLinks
        {
            get { return _addedCommentLinks; }
            set { _addedCommentLinks = value; }
        }
        private List<int> _removedCommentLinks;
        public List<int> RemovedCommentLinks
        {
            get { return _removedCommentLinks; }
            set { _removedCommentLinks = value; }
        }
        private List<BoxCommentLocationModel> _locations;
        public List<BoxCommentLocationModel> Locations
        {
            get { return _locations; }
            set { _locations = value; }
        }

        private string _locationName;
        public string LocationName
        {
            get { return _locationName; }
            set { _locationName = value; }
        }
        /// <summary>
        /// A non-nullable int, so an unset revision reads as 0. PackageID and CommentID are
        /// nullable instead, and null stands for no value.
        /// </summary>
        private int _areaFileRevisionID;
        public int AreaFileRevisionID
        {
            get { return _areaFileRevisionID; }
            set { _areaFileRevisionID = value; }
        }
        private int? _packageID;
        public int? PackageID
        {
            get { return _packageID; }
            set { _packageID = value; }
        }

        private string _bcfGuid;
        public string BcfGuid
        {
            get { return _bcfGuid; }
            set { _bcfGuid = value; }
        }

        private string _bcfFilename;
        public string BCFFilename
        {
            get { return _bcfFilename; }
            set { _bcfFilename = value; }
        }
        /// <summary>
        /// Null until the comment has an ID assigned.
        /// </summary>
        private int? _commentID;
        public int? CommentID
        {
            get { return _commentID; }
            set { _commentID = value; }
        }
        /// <summary>
        /// False unless a caller sets it.
        /// </summary>
        private bool _fromRevit;
        public bool FromRevit
        {
            get { return _fromRevit; }
            set { _fromRevit = value; }
        }
        private int? _typeID;
        public int? TypeID
        {
            get { return _typeID; }
            set { _typeID = value; }
        }
    }
}
