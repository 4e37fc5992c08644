/*
 * Lets Revit host this preview control as a dockable pane that starts hidden and docks on the
 * left; releasing the pane disposes the control.
 */
using Autodesk.Revit.UI;

sealed class DockablePaneProvider : SetupWizard.PreviewHost, IDockablePaneProvider
{
    public void SetupDockablePane(DockablePaneProviderData data)
    {
        data.VisibleByDefault = false;
        data.FrameworkElement = this;
        data.InitialState = new DockablePaneState();
        data.InitialState.DockPosition = DockPosition.Left;
    }

    public void ReleaseResources()
    {
        Dispose();
    }
}
