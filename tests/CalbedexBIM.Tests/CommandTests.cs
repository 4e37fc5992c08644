using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Calbedex.Plugins.Revit;
using Xunit;

namespace CalbedexBIM.Tests
{
    public class CommandTests
    {
        [Fact]
        public void ADSetPrintsettings_saves_a_centred_zoomed_print_setting_and_makes_it_current()
        {
            var app = RevitSession.Open();
            var doc = app.ActiveUIDocument.Document;

            var result = RevitSession.Run(new ADSetPrintsettings(), app, out var message);

            Assert.Equal(Result.Succeeded, result);
            var setting = Assert.Single(new FilteredElementCollector(doc).OfClass(typeof(PrintSetting)).Cast<PrintSetting>());
            Assert.Matches("^CalbedexBIM[0-9]+$", setting.Name);
            Assert.Equal(PaperPlacementType.Center, setting.PrintParameters.PaperPlacement);
            Assert.Equal(ZoomType.Zoom, setting.PrintParameters.ZoomType);
            Assert.Same(setting, doc.PrintManager.PrintSetup.CurrentPrintSetting);
        }

        [Fact]
        public void ADSetPrintsettings_reports_failure_when_a_transaction_is_already_open()
        {
            var app = RevitSession.Open();
            var doc = app.ActiveUIDocument.Document;
            new Transaction(doc, "held open").Start();

            var result = RevitSession.Run(new ADSetPrintsettings(), app, out var message);

            Assert.Equal(Result.Failed, result);
            Assert.False(string.IsNullOrEmpty(message));
            Assert.Empty(new FilteredElementCollector(doc).OfClass(typeof(PrintSetting)));
        }
    }
}
