using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;

namespace PluginCore.RPC.Models.ClashModels
{
    /// <summary>
    /// A clash built from a box comment, with its locations, photos and settings.
    /// </summary>
    [ComVisible(false)]
    public class ClashResult
    {
        /// <summary>
        /// Comment Description
        /// </summary>
        public string Description;
        /// <summary>
        /// CommentGuid + _ + LocaitonName
        /// </summary>
        public string ClashGuid;
        /// <summary>
        /// Title: BeamClash (Element Id1 - Element Id2)
        /// </summary>
        public string ClashName;
        /// <summary>
        /// CommentDate
        /// </summary>
        public DateTime CreationDate;
        /// <summary>
        /// CommentAuthor
        /// </summary>
        public string CreationAuthor;
        /// <summary>
        /// returns box comment LocationModel
        /// </summary>
        public List<LocationModel> Location;
        /// <summary>
        /// CommentAttachment resultant photos
        /// </summary>
        public List<PostTaskPhoto> Photo;
        /// <summary>
        /// LocationName parsed from CommentData
        /// </summary>
        public string LocationName;
        /// <summary>
        /// LocationContent as ProjectSetting
        /// </summary>
        public ProjectSetting boxCommentProjectSetting;
        /// <summary>
        /// Boxcomment's buliding base
        /// </summary>
        public int BuildingBase;
        /// <summary>
        /// Boxcomment's buliding ID
        /// </summary>
        public int BuildingID;
        /// <summary>
        /// Boxcomment ApprovedBy
        /// </summary>
        public string ApprovedBy;
        /// <summary>
        /// Boxcomment AssingedTo
        /// </summary>
        public string AssingedTo;
        /// <summary>
        /// Approved or Draft
        /// </summary>
        public ClashResultStatus ClashStatus;

        /// <summary>
        /// Both lists start empty, never null, so callers can add items without checks.
        /// </summary>
        public ClashResult()
        {
            Location = new List<LocationModel>();
            Photo = new List<PostTaskPhoto>();
        }
    }
}
