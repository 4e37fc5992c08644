// Stand-in for the host's Autodesk.Revit.UI.Events.ViewActivatingEventArgs: raised before another
// view, possibly of another document, becomes active.
using Autodesk.Revit.DB;

namespace Autodesk.Revit.UI.Events
{
    public class ViewActivatingEventArgs : RevitAPIPreEventArgs
    {
        public ViewActivatingEventArgs(View currentActiveView, View newActiveView)
        {
            CurrentActiveView = currentActiveView;
            NewActiveView = newActiveView;
        }
        public View CurrentActiveView { get; }
        public View NewActiveView { get; }
    }
}
