using System.IO;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

// The tests share the stand-in's static state (ExternalEvent queue, settings), and Mono's loader
// can crash when several threads hit the add-in's WPF-typed classes at once: one test at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace CalbedexBIM.Tests
{
    /// <summary>Opens the sample model in the Revit stand-in and runs commands on it as the host does.</summary>
    static class RevitSession
    {
        public static ControlledApplication Product(ProductType product = ProductType.Revit)
            => new ControlledApplication(product, "2021", "Autodesk Revit 2021", "20210224_1515(x64)");

        public static UIApplication Open(string model = "Office.xml")
        {
            var doc = Document.Open(Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, model));
            return new UIApplication(new Application(Product())) { ActiveUIDocument = new UIDocument(doc) };
        }

        /// <summary>The sample model, its text changed by <paramref name="edit"/>.</summary>
        public static UIApplication OpenEdited(System.Func<string, string> edit)
        {
            var path = Path.GetTempFileName();
            File.WriteAllText(path, edit(File.ReadAllText(Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "Office.xml"))));
            var app = Open(path);
            File.Delete(path);
            return app;
        }

        /// <summary>The sample model with the 3-D view type that new views are made from.</summary>
        public static UIApplication OpenWith3DViewType() => OpenEdited(model => model.Replace("</model>",
            "<element id=\"50\" class=\"ViewFamilyType\" name=\"3D View\"><parameter name=\"Template\" type=\"ElementId\" value=\"-1\" builtIn=\"DEFAULT_VIEW_TEMPLATE\" /></element></model>"));

        public static Result Run(IExternalCommand command, UIApplication app, out string message)
        {
            message = "";
            return command.Execute(new ExternalCommandData(app), ref message, new ElementSet());
        }
    }
}
