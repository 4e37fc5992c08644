// Stand-in for the host's Autodesk.Revit.UI.Events.DockableFrameVisibilityChangedEventArgs:
// raised when a dockable pane is shown or hidden.
using System;

namespace Autodesk.Revit.UI.Events
{
    public class DockableFrameVisibilityChangedEventArgs : EventArgs
    {
        public DockableFrameVisibilityChangedEventArgs(DockablePaneId paneId, bool shown)
        {
            PaneId = paneId;
            DockableFrameShown = shown;
        }
        public DockablePaneId PaneId { get; }
        public bool DockableFrameShown { get; }
    }
}
