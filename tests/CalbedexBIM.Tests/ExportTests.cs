using System;
using System.Threading;
using Xunit;

namespace CalbedexBIM.Tests
{
    public class ExportTests
    {
        // The box export's settings: the wizard's session reads, from the document, which kinds
        // of views the model holds (the sample has a sheet and no schedule), and hands the
        // document only to the thread the session was set up on.
        [Fact]
        public void The_export_session_reads_which_view_kinds_the_model_holds()
        {
            var doc = RevitSession.Open().ActiveUIDocument.Document;
            var session = new BoxUpload.UploadSession();

            session.Initialize(doc);

            Assert.True(session.IncludesWorksets);
            Assert.False(session.IncludesLinks);
            Assert.Same(doc, session.GetDocument());
            Exception error = null;
            var other = new Thread(() => error = Record.Exception(() => session.GetDocument()));
            other.Start();
            other.Join();
            Assert.IsType<InvalidOperationException>(error);
        }

        // The upload page's preview of a drawing (GetFilePreview through the page's HostAdapter):
        // the view's image is exported as one of a set of views, and read back from the path the
        // host gives it, the requested path with the view's suffix.
        [Fact]
        public void A_drawings_preview_reads_the_image_its_view_export_wrote()
        {
            var doc = RevitSession.Open().ActiveUIDocument.Document;
            var previous = SynchronizationContext.Current;
            SynchronizationContext.SetSynchronizationContext(new SynchronizationContext());
            try
            {
                ThreadMarshal.CaptureContext();
                var image = new HostAdapter(new RevitProjectDataProvider(doc)).FindItem(doc.GetElement(new Autodesk.Revit.DB.ElementId(30)).UniqueId).Image;

                Assert.NotEmpty(image.Data);
            }
            finally
            {
                SynchronizationContext.SetSynchronizationContext(previous);
            }
        }
    }
}
