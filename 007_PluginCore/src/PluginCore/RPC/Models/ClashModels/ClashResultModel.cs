/*
 * A clash result shaped like ClashResult, but with box-comment locations and without photos or a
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
    /// Set at declaration, so Location is an empty list, not null, on every new instance.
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
