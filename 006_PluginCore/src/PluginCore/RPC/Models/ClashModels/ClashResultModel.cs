/*
 * A clash record variant whose locations use BoxCommentLocationModel; it has no photo list and no
 * project setting.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace PluginCore.RPC.Models.ClashModels
{
    [ComVisible(false)]
    public class ClashResultModel
    {
        public string Description;
        public string ClashGuid;
        public string ClashName;
        public DateTime CreationDate;
        public string CreationAuthor;
        /// <summary>
        /// The field initializer gives an empty list on every construction, so Location is never
        /// null at first.
        /// </summary>
        public List<BoxCommentLocationModel> Location = new List<BoxCommentLocationModel>();
        public string LocationName;
        public int BuildingBase;
        public int BuildingID;
        public string ApprovedBy;
        public string AssingedTo;
        public ClashResultStatus ClashStatus;
    }
}
