using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Newtonsoft.Json.Linq;
using PluginCore.RPC.Commands;
using PluginCore.Shared.Services;
using Xunit;

namespace CalbedexBIM.Tests
{
    public class JobTests
    {
        // Logout's button (the availability class the manifest names): here the credential store
        // can't be read (CadServiceBridge needs WPF's login window and Windows' credential API),
        // and the catch path keeps logout available.
        [Fact]
        public void Logout_stays_available_when_the_credential_store_fails()
        {
            Assert.True(new Calbedex.Plugins.Revit.LogoutAvailability().IsCommandAvailable(RevitSession.Open(), new CategorySet()));
        }

        // The session provider as the embedded page reaches it: "id@method@{namespace, args}"
        // through the bridge's JobWorker, which answers with the method's value.
        internal sealed class PassThrough : IValueConverter<object>
        {
            public string ToText(object value) => string.Empty;
            public object FromObject(object value) => value ?? string.Empty;
        }

        static JToken Post(CommandModuleBase module, string method, string args) => Part002aTests.Json(Part002cTests.Post(module, "9", method, args), "9")["value"];

        // With no signed-in session the page is told so, no module is granted and the project
        // counts as blocked.
        [Fact]
        public void Session_page_without_a_session_is_refused_every_module()
        {
            Assert.False((bool)Post(new SessionCommands(), "IsLoggedIn", "{}"));
            Assert.False((bool)Post(new SessionCommands(), "IsModulePermittedForProject", "{\"module\":\"Upload\"}"));
            Assert.True((bool)Post(new SessionCommands(), "IsProjectBlocked", "{}"));
        }

        // The model-validation app's clash message names an element by id or by IFC GUID:
        // ModelValidationCommands (the commands RevitAddinHost hands the validator's messages to)
        // selects it in the active document and zooms to it.
        static UIDocument Clash(UIApplication app, string target)
        {
            RevitAddinHost.UiApplication = app;
            try
            {
                new ModelValidationCommands().Clash(new JObject { [StringResolver.Decode(344086733)] = target }.ToString());
            }
            finally
            {
                RevitAddinHost.UiApplication = null;
            }
            return app.ActiveUIDocument;
        }

        [Fact]
        public void Clash_message_selects_and_shows_the_element_with_that_id()
        {
            var view = Clash(RevitSession.Open(), "41");
            Assert.Equal(new[] { 41 }, view.Selection.GetElementIds().Select(id => id.IntegerValue));
            Assert.Equal(new[] { 41 }, view.ShownElementIds.Select(id => id.IntegerValue));
        }

        [Fact]
        public void Clash_target_that_is_no_id_is_looked_up_by_IFC_GUID_and_an_unknown_target_changes_nothing()
        {
            var path = Path.GetTempFileName();
            File.WriteAllText(path, "<model title=\"Office\"><element id=\"40\" class=\"Element\" name=\"Wall\" category=\"Walls\" categoryId=\"-2000011\" />"
                + "<element id=\"41\" class=\"Element\" name=\"Door\" category=\"Doors\" categoryId=\"-2000023\">"
                + "<parameter name=\"IfcGUID\" type=\"String\" value=\"3Hx9\" builtIn=\"IFC_GUID\" /></element></model>");
            var app = RevitSession.Open();
            app.ActiveUIDocument = new UIDocument(Document.Open(path));
            File.Delete(path);

            Assert.Equal(new[] { 41 }, Clash(app, "3Hx9").Selection.GetElementIds().Select(id => id.IntegerValue));
            Assert.Equal(new[] { 41 }, Clash(app, "99").Selection.GetElementIds().Select(id => id.IntegerValue));
            Assert.Equal(new[] { 41 }, Clash(app, "0Abc").Selection.GetElementIds().Select(id => id.IntegerValue));
        }
    }
}
