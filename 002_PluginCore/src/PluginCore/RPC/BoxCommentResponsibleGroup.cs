/*
 * Holds one group of comment responsibles as plain settable properties, each backed by a private
 * field, with ComVisible(false) keeping the type hidden from COM clients.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using PluginCore;

namespace PluginCore.RPC
{
  [ComVisible(false)]
  public class BoxCommentResponsibleGroup
  {
    private BoxCommentResponsibleEnum m_Type;
    public BoxCommentResponsibleEnum Type { get { return m_Type; } set { m_Type = value; } }
    private int m_ID;
    public int ID { get { return m_ID; } set { m_ID = value; } }
    private string m_Name;
    public string Name { get { return m_Name; } set { m_Name = value; } }
    private string m_Category;
    public string Category { get { return m_Category; } set { m_Category = value; } }
    /// <summary>
    /// The list is not created here, so it stays null until a caller assigns one.
    /// </summary>
    private List<BoxReviewFlowResponsible> m_Responsibles;
    public List<BoxReviewFlowResponsible> Responsibles { get { return m_Responsibles; } set { m_Responsibles = value; } }
    private bool m_ShowWarning;
    public bool ShowWarning { get { return m_ShowWarning; } set { m_ShowWarning = value; } }
  }
}
