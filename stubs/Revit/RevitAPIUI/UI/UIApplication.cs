// Stand-in for the host's UIApplication and UIDocument: the running session and its open model.
using System;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI.Events;

namespace Autodesk.Revit.UI
{
    public class UIApplication
    {
        public UIApplication(Application application) { Application = application; }
        public Application Application { get; }
        UIDocument activeUIDocument;
        /// <summary>The model open in the session; from then on it belongs to this session (its Application), as does a model opened from a file.</summary>
        public UIDocument ActiveUIDocument
        {
            get => activeUIDocument;
            set
            {
                activeUIDocument = value;
                if (value != null && value.application == null) value.application = this;
                if (Application != null && value?.Document != null && value.Document.Application == null) { value.Document.Application = Application; Application.OpenDocuments.Add(value.Document); }
            }
        }
        public event EventHandler<DialogBoxShowingEventArgs> DialogBoxShowing;
        public event EventHandler<IdlingEventArgs> Idling;

        public event EventHandler<ViewActivatingEventArgs> ViewActivating;

        /// <summary>The pane that an add-in registered while it started.</summary>
        public DockablePane GetDockablePane(DockablePaneId id)
            => DockablePane.Registered.TryGetValue(id.Guid, out var p) ? p : throw new Autodesk.Revit.Exceptions.ArgumentException("No pane with this id is registered.");
        /// <summary>The main window's place on the screen (the stand-in's window: 1024 by 768 at the corner).</summary>
        public Rectangle MainWindowExtents { get; set; } = new Rectangle(0, 0, 1024, 768);
    }

    public class UIDocument
    {
        public UIDocument(Document document) { Document = document; }
        public Document Document { get; }
        public View ActiveView { get => Document.ActiveView; set => Document.ActiveView = value; }
        internal UIApplication application;
        public UIApplication Application => application ?? (application = new UIApplication(Document.Application));
        public Autodesk.Revit.UI.Selection.Selection Selection { get; } = new Autodesk.Revit.UI.Selection.Selection();
        /// <summary>The elements the view was last zoomed to (the stand-in has no screen to zoom).</summary>
        public System.Collections.Generic.ICollection<ElementId> ShownElementIds { get; private set; } = new System.Collections.Generic.List<ElementId>();
        public void ShowElements(System.Collections.Generic.ICollection<ElementId> elementIds) => ShownElementIds = new System.Collections.Generic.List<ElementId>(elementIds);

        readonly System.Collections.Generic.List<UIView> openViews = new System.Collections.Generic.List<UIView>();

        /// <summary>The views open in windows: a window opens for each view that has been active.</summary>
        public System.Collections.Generic.IList<UIView> GetOpenUIViews()
        {
            if (ActiveView != null && !openViews.Exists(v => v.ViewId == ActiveView.Id)) openViews.Add(new UIView(ActiveView.Id));
            return new System.Collections.Generic.List<UIView>(openViews);
        }

        /// <summary>The active view that shows the model (not a browser or a schedule).</summary>
        public View ActiveGraphicalView => ActiveView != null && ActiveView.ViewType != ViewType.ProjectBrowser && ActiveView.ViewType != ViewType.SystemBrowser ? ActiveView : null;

        /// <summary>The host makes the view active once the running handler returns; the stand-in makes it active at once.</summary>
        public void RequestViewChange(View view) => ActiveView = view;
    }
}
