// Stand-in for the host's Autodesk.Revit.DB.CustomExporter: walks the elements of the exported
// view and calls the export context for each, as the host does (no geometry is produced here).
using System;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public class CustomExporter : IDisposable
    {
        readonly Document document;
        readonly IExportContext context;

        public CustomExporter(Document document, IExportContext context)
        {
            this.document = document;
            this.context = context;
        }

        public bool IncludeGeometricObjects { get; set; } = true;
        public bool ShouldStopOnError { get; set; } = true;

        /// <summary>Start, the view, then each model element of the view's document that the view
        /// shows, in id order (views themselves are not elements of a view; elements hidden for the
        /// moment or by their category are not drawn), then Finish; stops when the context
        /// cancels. An exception from the context ends the export when ShouldStopOnError is set.</summary>
        public void Export(View view)
        {
            if (!context.Start()) return;
            try
            {
                if (context.OnViewBegin(new ViewNode(view.Id)) == RenderNodeAction.Proceed)
                {
                    // The view's own collector leaves out views and hidden categories.
                    foreach (var element in new FilteredElementCollector(document, view.Id).WhereElementIsNotElementType().ToElements()
                                 .Where(e => view.IsElementVisibleInTemporaryViewMode(TemporaryViewMode.TemporaryHideIsolate, e.Id)).OrderBy(e => e.Id.IntegerValue))
                    {
                        if (context.IsCanceled()) break;
                        try
                        {
                            if (context.OnElementBegin(element.Id) == RenderNodeAction.Proceed)
                                context.OnElementEnd(element.Id);
                        }
                        catch (Exception) when (!ShouldStopOnError)
                        {
                        }
                    }
                    context.OnViewEnd(view.Id);
                }
            }
            finally
            {
                context.Finish();
            }
        }

        public void Dispose() { }
    }
}
