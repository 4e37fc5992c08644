/*
 * Exposes this image view as a Revit dockable pane that starts hidden and docked on the left;
 * disposing the pane disposes the view.
 */
using Autodesk.Revit.UI;
using BoxUpload;

sealed class DockablePaneHost : ImageView, IDockablePaneProvider
{
    #region IDockablePaneProvider

    public void SetupDockablePane(DockablePaneProviderData data)
    {
        data.VisibleByDefault = false;
        data.FrameworkElement = this;
        data.InitialState = new Autodesk.Revit.UI.DockablePaneState();
        data.InitialState.DockPosition = Autodesk.Revit.UI.DockPosition.Left;
    }

    public void DisposePane()
    {
        Dispose();
    }

    #endregion IDockablePaneProvider
};
