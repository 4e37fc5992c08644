using System.IO;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Calbedex.Plugins.Revit;
using Xunit;

namespace CalbedexBIM.Tests
{
    public class Part002cTests
    {
        [Fact]
        public void Box_extraction_is_offered_for_an_open_project_only()
        {
            var availability = new BexExportAvailability();
            var project = RevitSession.Open();
            Assert.True(availability.IsCommandAvailable(project, new CategorySet()));

            var family = RevitSession.Open();
            var path = Path.GetTempFileName();
            File.WriteAllText(path, "<model title=\"Chair\" family=\"true\" />");
            family.ActiveUIDocument = new UIDocument(Document.Open(path));
            File.Delete(path);
            Assert.False(availability.IsCommandAvailable(family, new CategorySet()));

            project.ActiveUIDocument = null;
            Assert.False(availability.IsCommandAvailable(project, new CategorySet()));
        }
    }
}
