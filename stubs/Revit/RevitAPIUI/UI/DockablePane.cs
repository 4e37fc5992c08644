// Stand-in for the host's dockable panes: registration records the provider's setup, and a
// pane's shown state is kept here.
using System;

namespace Autodesk.Revit.UI
{
    public class DockablePaneId
    {
        public DockablePaneId(Guid value) { Guid = value; }
        public Guid Guid { get; }
        // Two ids of one pane are equal, as in the host (the comments pane compares the event's id with its own).
        public static bool operator ==(DockablePaneId first, DockablePaneId second) => first is null ? second is null : first.Equals(second);
        public static bool operator !=(DockablePaneId first, DockablePaneId second) => !(first == second);
        public override bool Equals(object other) => other is DockablePaneId id && id.Guid == Guid;
        public override int GetHashCode() => Guid.GetHashCode();
    }

    public enum DockPosition { Floating, Left, Right, Top, Bottom, Tabbed }

    public class DockablePaneState
    {
        public DockPosition DockPosition { get; set; } = DockPosition.Right;
    }

    public class DockablePaneProviderData
    {
        public object FrameworkElement { get; set; }
        public DockablePaneState InitialState { get; set; } = new DockablePaneState();
        public bool VisibleByDefault { get; set; } = true;
    }

    public interface IDockablePaneProvider
    {
        void SetupDockablePane(DockablePaneProviderData data);
    }

    public class DockablePane
    {
        internal DockablePane(DockablePaneId id, string title, DockablePaneProviderData data)
        {
            Id = id;
            Title = title;
            shown = data.VisibleByDefault;
        }
        bool shown;
        public DockablePaneId Id { get; }
        public string Title { get; }
        public bool IsShown() => shown;
        public void Show() => shown = true;
        public void Hide() => shown = false;
        public static bool PaneExists(DockablePaneId id) => Registered.ContainsKey(id.Guid);
        internal static readonly System.Collections.Generic.Dictionary<Guid, DockablePane> Registered = new System.Collections.Generic.Dictionary<Guid, DockablePane>();
        public void Dispose() => Registered.Remove(Id.Guid);
    }

    public partial class UIControlledApplication
    {
    }
}
