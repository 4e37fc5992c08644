// Stand-in for the host's PreviewControl: the WPF control in which Revit draws a live preview of
// one view of a document. Nothing is drawn here; the control only holds the document and view.
using System;
using Autodesk.Revit.DB;

namespace Autodesk.Revit.UI
{
    public class PreviewControl : System.Windows.Controls.UserControl, IDisposable
    {
        private readonly Document _document;
        private readonly ElementId _viewId;

        public PreviewControl(Document document, ElementId viewId)
        {
            _document = document;
            _viewId = viewId;
        }

        public void Dispose() { }
    }
}
