/*
 * Holds the full state of a box comment as viewed or edited: title, description, the chosen
 * responsible and responsible group, notified users, two status values, a deadline, photos,
 * properties, markups, linked comments, locations, and IDs for revision, package, comment and
 * type. LinkedComments holds WEB_TaskLinkItem entries. AddedCommentLinks and RemovedCommentLinks
 * are separate collections of plain Int32 values. Every property passes straight through to its
 * field without validation, and the class creates no list, so each collection reads null until it
 * is assigned.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace PluginCore.RPC
{
    [ComVisible(false)]
    public class BoxViewComment
    {
        private String _Title;
        public String Title
        {
            get { return _Title; }
            set { _Title = value; }
        }

        private String _Description;
        public String Description
        {
            get { return _Description; }
            set { _Description = value; }
        }

        /// <summary>
        /// SelectedResponsible and SelectedResponsibleGroup are independent references, and nothing
        /// here keeps them consistent. For example, a responsible whose GroupID is 7 can be stored
        /// next to a group whose ID is 3.
        /// </summary>
        private BoxReviewFlowResponsible _SelectedResponsible;
        public BoxReviewFlowResponsible SelectedResponsible
        {
            get { return _SelectedResponsible; }
            set { _SelectedResponsible = value; }
        }

        private BoxCommentResponsibleGroup _SelectedResponsibleGroup;
        public BoxCommentResponsibleGroup SelectedResponsibleGroup
        {
            get { return _SelectedResponsibleGroup; }
            set { _SelectedResponsibleGroup = value; }
        }

        private List<BoxCommentNotifiedUser> _NotifiedUsers;
        public List<BoxCommentNotifiedUser> NotifiedUsers
        {
            get { return _NotifiedUsers; }
            set { _NotifiedUsers = value; }
        }

        /// <summary>
        /// Two status values are kept. Status uses CommentGroupFlowStatusTypeEnum and
        /// BoxCommentStatus uses WEB_CommentStatus, and setting one leaves the other unchanged.
        /// </summary>
        private CommentGroupFlowStatusTypeEnum _Status;
        public CommentGroupFlowStatusTypeEnum Status
        {
            get { return _Status; }
            set { _Status = value; }
        }

        private WEB_CommentStatus _BoxCommentStatus;
        public WEB_CommentStatus BoxCommentStatus
        {
            get { return _BoxCommentStatus; }
            set { _BoxCommentStatus = value; }
        }

        /// <summary>
        /// Reads null when no deadline is set. A DateTime is stored exactly as given, with no
        /// conversion of kind or time zone.
        /// </summary>
        private Nullable<DateTime> _Deadline;
        public Nullable<DateTime> Deadline
        {
            get { return _Deadline; }
            set { _Deadline = value; }
        }

        private List<PostTaskPhoto> _Photos;

        public List<PostTaskPhoto> Photos
        {
            get { return _Photos; }
            set { _Photos = value; }
        }

        private List<Property> _Properties;
        public List<Property> Properties
        {
            get { return _Properties; }
            set { _Properties = value; }
        }

        private List<DrawingMarkup> _Markups;
        public List<DrawingMarkup> Markups
        {
            get { return _Markups; }
            set { _Markups = value; }
        }

        private List<WEB_TaskLinkItem> _LinkedComments;
        public List<WEB_TaskLinkItem> LinkedComments
        {
            get { return _LinkedComments; }
            set { _LinkedComments = value; }
        }

        /// <summary>
        /// Nothing here removes an ID from one of these two lists when it is added to the other, so
        /// the same ID can sit in both AddedCommentLinks and RemovedCommentLinks.
        /// </summary>
        private List<Int32> _AddedCommentLinks;
        public List<Int32> AddedCommentLinks
        {
            get { return _AddedCommentLinks; }
            set { _AddedCommentLinks = value; }
        }

        private List<Int32> _RemovedCommentLinks;
        public List<Int32> RemovedCommentLinks
        {
            get { return _RemovedCommentLinks; }
            set { _RemovedCommentLinks = value; }
        }

        private List<BoxCommentLocationModel> _Locations;
        public List<BoxCommentLocationModel> Locations
        {
            get { return _Locations; }
            set { _Locations = value; }
        }

        private String _LocationName;
        public String LocationName
        {
            get { return _LocationName; }
            set { _LocationName = value; }
        }

        /// <summary>
        /// A plain Int32, so an unassigned revision reads 0. PackageID, CommentID and TypeID below
        /// are nullable and read null when unset.
        /// </summary>
        private Int32 _AreaFileRevisionID;
        public Int32 AreaFileRevisionID
        {
            get { return _AreaFileRevisionID; }
            set { _AreaFileRevisionID = value; }
        }

        private Nullable<Int32> _PackageID;
        public Nullable<Int32> PackageID
        {
            get { return _PackageID; }
            set { _PackageID = value; }
        }

        /// <summary>
        /// Kept as a String rather than a Guid, so no format is checked when it is set.
        /// </summary>
        private String _BcfGuid;
        public String BcfGuid
        {
            get { return _BcfGuid; }
            set { _BcfGuid = value; }
        }

        private String _BCFFilename;
        public String BCFFilename
        {
            get { return _BCFFilename; }
            set { _BCFFilename = value; }
        }

        private Nullable<Int32> _CommentID;
        public Nullable<Int32> CommentID
        {
            get { return _CommentID; }
            set { _CommentID = value; }
        }

        private bool _FromRevit;
        public bool FromRevit
        {
            get { return _FromRevit; }
            set { _FromRevit = value; }
        }

        private Nullable<Int32> _TypeID;
        public Nullable<Int32> TypeID
        {
            get { return _TypeID; }
            set { _TypeID = value; }
        }
    }
}
