/*
 * Bundles a building model's external identifier with a title, display message text and a
 * ShowMsgBox flag, as plain settable properties over private fields, hidden from COM by
 * ComVisible(false).
 */
using System.Runtime.InteropServices;

namespace PluginCore.RPC
{
  [ComVisible(false)]
  public class BuildingModelSelection
  {
    private string m_BuildingModelExternalId;
    public string BuildingModelExternalId { get { return m_BuildingModelExternalId; } set { m_BuildingModelExternalId = value; } }
    private bool m_ShowMsgBox;
    public bool ShowMsgBox { get { return m_ShowMsgBox; } set { m_ShowMsgBox = value; } }
    private string m_DisplayMessage;
    public string DisplayMessage { get { return m_DisplayMessage; } set { m_DisplayMessage = value; } }
    private string m_Title;
    public string Title { get { return m_Title; } set { m_Title = value; } }
  }
}
