/*
 * Has the same clash fields as ClashResult, but its locations are BoxCommentLocationModel items
 * and it has no photos or project setting.
 */
using System;
using System.Collections.Generic;
using System.IO.Compression;
using System.Runtime.Serialization.Json;
using Newtonsoft.Json;
using System.Net.Http;
using System.Runtime.InteropServices;
using PluginCore.Models;

namespace PluginCore.RPC.Models.ClashModels
{
    [ComVisible(false)]
    public class ClashResultModel
    {
        public string Description ;
        public string ClashGuid ;
        public string ClashName;
        public DateTime CreationDate ;
        public string CreationAuthor;
        /// <summary>
        /// The field initializer runs even with the empty constructor below, so Location always
        /// starts as an empty list.
        /// </summary>
        public List<BoxCommentLocationModel> Location = new List<BoxCommentLocationModel>();
        public string LocationName;
        public int BuildingBase ;
        public int BuildingID ;
        public string ApprovedBy;
        public string AssingedTo;
        public ClashResultStatus ClashStatus;

        public ClashResultModel()
        {
            
        }
    }

}
