/*
 * Carries a building model's external ID together with an optional message box request: a flag, a
 * message text and a title. All four are plain pass-through properties.
 */
namespace PluginCore.RPC;

using System.Runtime.InteropServices;

[ComVisible(false)]
public class BuildingModelSelection
{
    private string buildingModelExternalId;
    /// <summary>
    /// Defaults to false. displayMessage and title are stored whatever this flag holds.
    /// </summary>
    private bool showMsgBox;
    private string displayMessage;
    /// <summary>
    /// Null unless set. A consumer showing the box must handle a null title.
    /// </summary>
    private string title;

    public string BuildingModelExternalId
    {
        get { return this.buildingModelExternalId; }
        set { this.buildingModelExternalId = value; }
    }

    public bool ShowMsgBox
    {
        get { return this.showMsgBox; }
        set { this.showMsgBox = value; }
    }

    public string DisplayMessage
    {
        get { return this.displayMessage; }
        set { this.displayMessage = value; }
    }

    public string Title
    {
        get { return this.title; }
        set { this.title = value; }
    }
}
