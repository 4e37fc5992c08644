/*
 * Models one comment as a plain property bag that combines the other types here: a chosen
 * BoxReviewFlowResponsible and BoxCommentResponsibleGroup, notified users, two status values,
 * photos, properties, markups, locations and link lists. Links are kept three ways, the current
 * LinkedComments plus AddedCommentLinks and RemovedCommentLinks ID lists, and the class does not
 * reconcile them. Nullable IDs such as CommentID and PackageID use null for no value, while
 * AreaFileRevisionID is a plain int that reads 0 when never set.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;


namespace PluginCore.RPC
{
    [System.Runtime.InteropServices.ComVisible(false)]
    public class BoxViewComment
    {
        private string title;
        private string description;
        /// <summary>
        /// Selected responsible and selected group are independent fields; setting one neither
        /// clears nor checks the other.
        /// </summary>
        private BoxReviewFlowResponsible selectedResponsible;
        private BoxCommentResponsibleGroup selectedResponsibleGroup;
        private List<BoxCommentNotifiedUser> notifiedUsers;
        /// <summary>
        /// Two status fields of different enum types sit side by side with no mapping between them;
        /// each defaults to its enum's zero value.
        /// </summary>
        private CommentGroupFlowStatusTypeEnum status;
        private WEB_CommentStatus boxCommentStatus;
        /// <summary>
        /// Null means no deadline; the setter stores the DateTime as given, with no time zone
        /// conversion.
        /// </summary>
        private DateTime? deadline;
        private List<PostTaskPhoto> photos;
        private List<Property> properties;
        private List<DrawingMarkup> markups;
        private List<WEB_TaskLinkItem> linkedComments;
        /// <summary>
        /// Added and removed ID lists are null until assigned, and nothing checks them against
        /// LinkedComments or each other, so one ID may appear in both.
        /// </summary>
        private List<int> addedCommentLinks;
        private List<int> removedCommentLinks;
        private List<BoxCommentLocationModel> locations;
        private string locationName;
        /// <summary>
        /// Non-nullable, so an unset revision reads 0, whereas the neighbouring PackageID stays
        /// null when absent.
        /// </summary>
        private int areaFileRevisionID;
        private int? packageID;
        /// <summary>
        /// BCF GUID and filename are free text with no format check.
        /// </summary>
        private string bcfGuid;
        private string bcfFilename;
        private int? commentID;
        /// <summary>
        /// False unless a caller sets it; no other field here depends on it.
        /// </summary>
        private bool fromRevit;
        private int? typeID;


        /// <summary>
        /// Title
        /// </summary>
        public string Title
        {
            get
            {
                return title;
            }
            set
            {
                title = value;
            }
        }

        /// <summary>
        /// Description
        /// </summary>
        public string Description
        {
            get
            {
                return description;
            }
            set
            {
                description = value;
            }
        }

        /// <summary>
        /// The getter returns the stored reference itself, so changes made through it alter this
        /// comment's responsible.
        /// </summary>
        public BoxReviewFlowResponsible SelectedResponsible
        {
            get
            {
                return selectedResponsible;
            }
            set
            {
                selectedResponsible = value;
            }
        }
        public BoxCommentResponsibleGroup SelectedResponsibleGroup
        {
            get
            {
                return selectedResponsibleGroup;
            }
            set
            {
                selectedResponsibleGroup = value;
            }
        }
        public List<BoxCommentNotifiedUser> NotifiedUsers
        {
            get
            {
                return notifiedUsers;
            }
            set
            {
                notifiedUsers = value;
            }
        }
        public CommentGroupFlowStatusTypeEnum Status
        {
            get
            {
                return status;
            }
            set
            {
                status = value;
            }
        }
        public WEB_CommentStatus BoxCommentStatus
        {
            get
            {
                return boxCommentStatus;
            }
            set
            {
                boxCommentStatus = value;
            }
        }
        public DateTime? Deadline
        {
            get
            {
                return deadline;
            }
            set
            {
                deadline = value;
            }
        }
        public List<PostTaskPhoto> Photos
        {
            get
            {
                return photos;
            }
            set
            {
                photos = value;
            }
        }
        public List<Property> Properties
        {
            get
            {
                return properties;
            }
            set
            {
                properties = value;
            }
        }
        public List<DrawingMarkup> Markups
        {
            get
            {
                return markups;
            }
            set
            {
                markups = value;
            }
        }

        public List<WEB_TaskLinkItem> LinkedComments
        {
            get
            {
                return linkedComments;
            }
            set
            {
                linkedComments = value;
            }
        }
        public List<int> AddedCommentLinks
        {
            get
            {
                return addedCommentLinks;
            }
            set
            {
                addedCommentLinks = value;
            }
        }
        public List<int> RemovedCommentLinks
        {
            get
            {
                return removedCommentLinks;
            }
            set
            {
                removedCommentLinks = value;
            }
        }        
        /// <summary>
        /// Null until assigned, like every list property in this class, since no constructor or
        /// initializer creates them.
        /// </summary>
        public List<BoxCommentLocationModel> Locations 
        { 
          get { return locations; } 
          set { locations = value; } 
        }
        public string LocationName 
        { 
          get { return locationName; } 
          set { locationName = value; } 
        }
        public int AreaFileRevisionID 
        { 
          get { return areaFileRevisionID; } 
          set { areaFileRevisionID = value; } 
        }
        public int? PackageID 
        {
          get { return packageID; } 
          set { packageID = value; } 
        } 
        public string BcfGuid
        {
            get { return bcfGuid; }
            set { bcfGuid = value; }
        }
        public string BCFFilename
        {
            get { return bcfFilename; }
            set { bcfFilename = value; }
        }
        public int? CommentID
        {
            // Null means no comment ID is held.
            get { return commentID; }
            set { commentID = value; }
        }
        public bool FromRevit
        {
            get { return fromRevit; }
            set { fromRevit = value; }
        }
        public int? TypeID
        {
            get { return typeID; }
            set { typeID = value; }
        }
    }
}
