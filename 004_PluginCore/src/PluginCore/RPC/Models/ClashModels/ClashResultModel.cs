using PluginCore.RPC.Models;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace PluginCore.RPC.Models.ClashModels
{
    /// <summary>
    /// Lighter form of ClashResult without photos or project setting.
    /// </summary>
    [ComVisible(false)]
    public class ClashResultModel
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
        /// returns a List of <see cref="BoxCommentLocationModel"/>
        /// </summary>
        public List<BoxCommentLocationModel> Location = new List<BoxCommentLocationModel>();
        /// <summary>
        /// LocationName parsed from CommentData
        /// </summary>
        public string LocationName;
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
        /// Location is already set by its field initialiser, so this body needs nothing.
        /// </summary>
        public ClashResultModel()
        {                
        }
    }
}
