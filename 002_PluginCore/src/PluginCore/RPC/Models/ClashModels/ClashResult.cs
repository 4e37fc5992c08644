/*
 * Carries one clash record: text, author and date fields, building identifiers, a status, and
 * lists of locations and photos.
 */
using System;
using System.Collections.Generic;

namespace PluginCore.RPC.Models.ClashModels
{
    [System.Runtime.InteropServices.ComVisible(false)]
    public class ClashResult
    {
        public string Description;
        public string ClashGuid;
        public string ClashName;
        public DateTime CreationDate;
        public string CreationAuthor;
        public List<LocationModel> Location;
        public List<PostTaskPhoto> Photo;
        public string LocationName;
        public ProjectSetting boxCommentProjectSetting;
        public int BuildingBase;
        public int BuildingID;
        public string ApprovedBy;
        public string AssingedTo;
        public ClashResultStatus ClashStatus;

        /// <summary>
        /// Both lists start empty rather than null, so callers can add entries right away.
        /// </summary>
        public ClashResult()
        {
            Location = new List<LocationModel>();
            Photo = new List<PostTaskPhoto>();            
        }
    }
}
