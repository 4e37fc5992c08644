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
            // The user's own setting stands first in the model and is current: the command finds its
            // new one by name, and copies the in-session setup rather than the current setting.
            using (var t = new Transaction(doc, "user's setting"))
            {
                t.Start();
                doc.PrintManager.PrintSetup.SaveAs("Office A3");
                var office = new FilteredElementCollector(doc).OfClass(typeof(PrintSetting)).Cast<PrintSetting>().Single();
                office.PrintParameters.ColorDepth = ColorDepthType.BlackLine;
                doc.PrintManager.PrintSetup.CurrentPrintSetting = office;
                t.Commit();
            }

            var result = RevitSession.Run(new ADSetPrintsettings(), app, out var message);

            Assert.Equal(Result.Succeeded, result);
            var settings = new FilteredElementCollector(doc).OfClass(typeof(PrintSetting)).Cast<PrintSetting>().ToList();
            var user = settings.Single(s => s.Name == "Office A3");
            var setting = Assert.Single(settings, s => s != user);
            Assert.Matches("^CalbedexBIM[0-9]+$", setting.Name);
            Assert.Equal(PaperPlacementType.Center, setting.PrintParameters.PaperPlacement);
            Assert.Equal(ZoomType.Zoom, setting.PrintParameters.ZoomType);
            Assert.Equal(ColorDepthType.Color, setting.PrintParameters.ColorDepth);
            Assert.Equal(PaperPlacementType.LowerLeft, user.PrintParameters.PaperPlacement);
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

        // Box Commenting runs in the production cloud only: QTFWPATH's first letters name the
        // environment, and QA and staging are refused; no setting means production.
        [Fact]
        public void Box_commenting_refuses_the_QA_and_staging_environments()
        {
            string kept = System.Environment.GetEnvironmentVariable("QTFWPATH");
            try
            {
                var command = new BoxComments();
                var allowed = new[] { "qa", "QA-cloud", "staging", "prod", null }.Select(value =>
                {
                    System.Environment.SetEnvironmentVariable("QTFWPATH", value);
                    return command.IsCorrectEnvironment();
                });
                Assert.Equal(new[] { false, false, false, true, true }, allowed.ToArray());
            }
            finally
            {
                System.Environment.SetEnvironmentVariable("QTFWPATH", kept);
            }
        }
    }
}
