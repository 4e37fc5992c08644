/*
 * Describes one responsible person or group entry as a set of get/set properties over private
 * fields, marked ComVisible(false) so COM clients cannot see it; BoxViewComment and
 * BoxCommentResponsibleGroup hold instances of it.
 */
using System.ServiceModel;
using System.Runtime.Serialization.Json;
using System.ServiceModel.Description;
using PluginCore;
using System.Runtime.InteropServices;

namespace PluginCore.RPC
{
  [ComVisible(false)]
  public class BoxReviewFlowResponsible
  {
    /// <summary>
    /// Defaults to false, as do the other bool flags, when an instance is created without setting
    /// it.
    /// </summary>
    private bool m_IsSpecificPersonInGroup;
    public bool IsSpecificPersonInGroup { get { return m_IsSpecificPersonInGroup; } set { m_IsSpecificPersonInGroup = value; } }
    private string m_PrimaryText;
    public string PrimaryText { get { return m_PrimaryText; } set { m_PrimaryText = value; } }
    private string m_SecondaryText;
    public string SecondaryText { get { return m_SecondaryText; } set { m_SecondaryText = value; } }
    /// <summary>
    /// Nullable, so it can stay unset, unlike GroupID, a plain int that defaults to zero when never
    /// assigned.
    /// </summary>
    private int? m_SiteUserID;
    public int? SiteUserID { get { return m_SiteUserID; } set { m_SiteUserID = value; } }
    private int m_GroupID;
    public int GroupID { get { return m_GroupID; } set { m_GroupID = value; } }
    private string m_Company;
    public string Company { get { return m_Company; } set { m_Company = value; } }
    private string m_Email;
    public string Email { get { return m_Email; } set { m_Email = value; } }
    private bool m_IsProjectPlanningManager;
    public bool IsProjectPlanningManager { get { return m_IsProjectPlanningManager; } set { m_IsProjectPlanningManager = value; } }
  }
}
