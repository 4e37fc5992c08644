using System;
using System.Collections.Generic;
using System.Xml.Linq;
using Autodesk.Revit.UI;
using PluginCore.RPC;
using Xunit;

namespace CalbedexBIM.Tests
{
    // Part 005's export job (ExportJob) and its App, ProgramContext and login copies are out of the
    // build as twins of 002's ModelExporter, App, CadProgramRegistry and LoginPage. The export
    // package (002's ExportPackage) names each exported file by HashUtility's URL-safe hash, 005's
    // HashHelper under another name.
    public class Part005Tests
    {
        [Fact]
        public void Export_file_hash_is_url_safe_and_stable()
        {
            // The MD5 of these bytes in Base64 is "lTwNKq+ltgFfHOG6fp1s/A==".
            var data = new byte[] { 33, 0, 1, 2, 3 };
            string token = HashUtility.ComputeUrlSafeHash(data);

            Assert.StartsWith("lTwNKq-ltgFfHOG6fp1s_A", token);
            Assert.Equal(token, HashUtility.ComputeUrlSafeHash((byte[])data.Clone()));
            Assert.Null(HashUtility.ComputeUrlSafeHash((string)null));
        }

        // The start registers the host before the ribbon, each value in the slot its readers take:
        // Revit as the program the web views name their host after, the version number where the
        // box client reads the Revit API version, the add-in's own version where the web views
        // take their client version; TLS 1.1 and 1.2 are added to the protocols already enabled.
        // Mono has no WPF, so the ribbon's icons stop OnStartup after the registration.
        [Fact]
        public void Start_registers_each_host_version_in_the_slot_its_readers_take()
        {
            CadProgramRegistry.Initialize(CADServiceCommandsCADProgramEnum.Navisworks, null, null, null, null);
            var ui = new UIControlledApplication(RevitSession.Product(), new AddInId(Guid.NewGuid(), "CalbedexBIM"));
            var protocols = System.Net.ServicePointManager.SecurityProtocol;
            System.Net.ServicePointManager.SecurityProtocol = System.Net.SecurityProtocolType.Tls;

            Record.Exception(() => new Calbedex.Plugins.Revit.App().OnStartup(ui));

            // The protocols the process had stay enabled beside TLS 1.1 and 1.2.
            Assert.Equal(System.Net.SecurityProtocolType.Tls | System.Net.SecurityProtocolType.Tls11 | System.Net.SecurityProtocolType.Tls12, System.Net.ServicePointManager.SecurityProtocol);
            System.Net.ServicePointManager.SecurityProtocol = protocols;

            Assert.Equal(CADServiceCommandsCADProgramEnum.Revit, CadProgramRegistry.GetProgram());
            Assert.Same(CadProgram.Primary, CadProgramRegistry.GetProgramInfo());
            Assert.Equal("2021", CadProgramRegistry.GetProjectPath());
            Assert.Equal("Autodesk Revit 2021", CadProgramRegistry.GetProjectName());
            Assert.Equal(typeof(CadProgramRegistry).Assembly.GetName().Version.ToString(), CadProgramRegistry.GetUserName());
            Assert.Equal("20210224_1515(x64)", CadProgramRegistry.GetVersion());
        }
    

        // The box server's replies are in the clients' own format (NullableValueConverter), where
        // a date that was never set goes out as 0: the session's service client reads it back as
        // no date. A building model not yet uploaded has none.
        [Fact]
        public void Service_client_reads_a_date_that_was_never_set_as_none()
        {
            var uploaded = new DateTime(2024, 5, 6, 7, 8, 9, DateTimeKind.Utc);
            var models = new List<ViewBuildingModel> { new ViewBuildingModel { ID = 1, Name = "New" }, new ViewBuildingModel { ID = 2, Name = "Old", UploadedDate = uploaded } };
            var reply = new XElement("reply", new XAttribute("status", "ok"), new XAttribute("status_descr", ""),
                new NullableValueConverter().ToElement(models, StringResolver.Decode(344073381)));
            List<ViewBuildingModel> read = null;

            string path = StartTests.Serve(reply.ToString(), url => read = new CadServiceClient("token", CADServiceCommandsCADProgramEnum.Revit, url).GetBuildingModels(7));

            // It asks under the command that 005's copy of the client sends for the same call.
            Assert.Equal("/" + StringTable.Get(-417496588), path);

            Assert.Equal(new[] { "New", "Old" }, read.ConvertAll(m => m.Name));
            Assert.Null(read[0].UploadedDate);
            Assert.Equal(uploaded, read[1].UploadedDate.Value.ToUniversalTime());
        }

        // The view data's element node (XmlNodeBuilder, as ExportUtilities's ElementNode) carries
        // the extra attribute its subclass supplies: the element's category.
        [Fact]
        public void A_view_data_node_carries_the_elements_category()
        {
            var wall = RevitSession.Open().ActiveUIDocument.Document.GetElement(new Autodesk.Revit.DB.ElementId(40));
            var node = new ExportUtilities.ElementNode(wall, new ElementIndexMap()).GetFormAsXElement();

            Assert.Equal(wall.Category.Name, (string)node.Attribute("Category"));
        }
    }
}
