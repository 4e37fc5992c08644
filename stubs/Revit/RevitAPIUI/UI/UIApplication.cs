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
        public UIDocument ActiveUIDocument { get; set; }
        public event EventHandler<DialogBoxShowingEventArgs> DialogBoxShowing;
        public event EventHandler<IdlingEventArgs> Idling;

        /// <summary>Raises DialogBoxShowing as the host does before it shows a dialog; returns the
        /// result a handler overrode it with, or 0 when none did.</summary>
        public int ShowDialog(string dialogId)
        {
            var args = new DialogBoxShowingEventArgs(dialogId);
            DialogBoxShowing?.Invoke(this, args);
            return args.OverriddenResult;
        }

        public void RaiseIdling() => Idling?.Invoke(this, new IdlingEventArgs());
    }

    public class UIDocument
    {
        public UIDocument(Document document) { Document = document; }
        public Document Document { get; }
        public View ActiveView { get => Document.ActiveView; set => Document.ActiveView = value; }
    }
}
