/*
 * Collects the data for one view of a comment: title and description, the chosen responsible and
 * responsible group, notified users, two separate status values, an optional deadline, photos,
 * properties, markups, links, locations, and ids for revision, package, comment and type. Each
 * property passes straight through to a private field, so nothing is checked or defaulted beyond
 * the field types. Reference and nullable members start null, AreaFileRevisionID starts at 0 and
 * FromRevit at false.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Runtime.InteropServices;


namespace PluginCore.RPC
{
    [ComVisible(false)]
    public class BoxViewComment
    {
        private string _title;
        private string _description;
        private BoxReviewFlowResponsible _selectedResponsible;
        private BoxCommentResponsibleGroup _selectedResponsibleGroup;
        private List<BoxCommentNotifiedUser> _notifiedUsers;
        /// <summary>
        /// Status exposes this flow status, while _boxCommentStatus below holds a
        /// WEB_CommentStatus; nothing in the class keeps the two consistent.
        /// </summary>
        private CommentGroupFlowStatusTypeEnum _commentGroupFlowStatusTypeEnum;
        private WEB_CommentStatus _boxCommentStatus;
        /// <summary>
        /// Null means no deadline is set.
        /// </summary>
        private DateTime? _deadline;
        private List<PostTaskPhoto> _photos;
        private List<Property> _properties;
        private List<DrawingMarkup> _markups;
        private List<WEB_TaskLinkItem> _linkedComments;
        /// <summary>
        /// Added and removed link ids are stored apart from LinkedComments, and the class itself
        /// never merges them into that list.
        /// </summary>
        private List<int> _addedCommentLinks;
        private List<int> _removedCommentLinks;
        private List<BoxCommentLocationModel> _locations;
        private string _locationName;
        private int _areaFileRevisionId;
        private int? _packageId;
        private string _bcfGuid;
        private string _bcfFilename;
        /// <summary>
        /// Null when no comment id is set, unlike AreaFileRevisionID, which is a plain int and
        /// cannot signal that it is absent.
        /// </summary>
        private int? _commentID;
        /// <summary>
        /// Exposed through the FromRevit property, whose name differs from this field's name.
        /// </summary>
        private bool _isFromRevit;
        /// <summary>
        /// Exposed as TypeID; null leaves the comment type unset.
        /// </summary>
        private int? _commentTypeId;

        public string Title { get { return _title; } set { _title = value; } }

        public string Description { get { return _description; } set { _description = value; } }

        public BoxReviewFlowResponsible SelectedResponsible { get { return _selectedResponsible; } set { _selectedResponsible = value; } }

        public BoxCommentResponsibleGroup SelectedResponsibleGroup { get { return _selectedResponsibleGroup; } set { _selectedResponsibleGroup = value; } }

        public List<BoxCommentNotifiedUser> NotifiedUsers { get { return _notifiedUsers; } set { _notifiedUsers = value; } }

        public CommentGroupFlowStatusTypeEnum Status { get { return _commentGroupFlowStatusTypeEnum; } set { _commentGroupFlowStatusTypeEnum = value; } }

        public WEB_CommentStatus BoxCommentStatus { get { return _boxCommentStatus; } set { _boxCommentStatus = value; } }

        public DateTime? Deadline { get { return _deadline; } set { _deadline = value; } }

        public List<PostTaskPhoto> Photos { get { return _photos; } set { _photos = value; } }

        public List<Property> Properties { get { return _properties; } set { _properties = value; } }

        public List<DrawingMarkup> Markups { get { return _markups; } set { _markups = value; } }

        public List<WEB_TaskLinkItem> LinkedComments { get { return _linkedComments; } set { _linkedComments = value; } }

        public List<int> AddedCommentLinks { get { return _addedCommentLinks; } set { _addedCommentLinks = value; } }

        public List<int> RemovedCommentLinks { get { return _removedCommentLinks; } set { _removedCommentLinks = value; } }

        public List<BoxCommentLocationModel> Locations { get { return _locations; } set { _locations = value; } }

        public string LocationName { get { return _locationName; } set { _locationName = value; } }

        public int AreaFileRevisionID { get { return _areaFileRevisionId; } set { _areaFileRevisionId = value; } }

        public int? PackageID { get { return _packageId; } set { _packageId = value; } }

        public string BcfGuid { get { return _bcfGuid; } set { _bcfGuid = value; } }

        public string BCFFilename { get { return _bcfFilename; } set { _bcfFilename = value; } }

        public int? CommentID { get { return _commentID; } set { _commentID = value; } }

        public bool FromRevit { get { return _isFromRevit; } set { _isFromRevit = value; } }

        public int? TypeID { get { return _commentTypeId; } set { _commentTypeId = value; } }
    }
}
