// The host example: does the part of Revit (the host program, not rebuilt here) in loading the
// add-in. It reads the add-in's manifest, loads the assembly, creates the application class and
// calls OnStartup, then prints the ribbon that was built. Given a command's class name and a
// model file, it runs that command's availability class and Execute on the stand-in document,
// as Revit does when a button is pressed, and prints the result and what the command added.
//
// usage: RevitHost <manifest.addin> [<command class> <model.xml>]
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

static class Program
{
    static int Main(string[] args)
    {
        if (args.Length != 1 && args.Length != 3)
        {
            Console.Error.WriteLine("usage: RevitHost <manifest.addin> [<command class> <model.xml>]");
            return 2;
        }
        var manifest = Path.GetFullPath(args[0]);
        var addins = XDocument.Load(manifest).Root.Elements("AddIn").ToList();
        var controlled = new ControlledApplication(ProductType.Revit, "2021", "Autodesk Revit 2021", "20210224_1515(x64)");
        var buttons = new List<PushButton>();
        int status = 0;

        foreach (var addin in addins.Where(a => (string)a.Attribute("Type") == "Application"))
        {
            var name = (string)addin.Element("Name");
            var ui = new UIControlledApplication(controlled, new AddInId(new Guid((string)addin.Element("AddInId")), name));
            Console.WriteLine($"Loading application {addin.Element("FullClassName").Value} from {addin.Element("Assembly").Value}");
            try
            {
                var app = (IExternalApplication)Load(manifest, addin).CreateInstance((string)addin.Element("FullClassName"), false);
                if (app == null) throw new TypeLoadException("No class " + (string)addin.Element("FullClassName"));
                var result = app.OnStartup(ui);
                Console.WriteLine("OnStartup: " + result);
            }
            catch (Exception e)
            {
                status = 1;
                Console.WriteLine("OnStartup failed: " + Describe(e));
            }
            foreach (var tab in ui.Tabs) Console.WriteLine($"Ribbon tab: {tab}");
            foreach (var panel in ui.Panels)
            {
                Console.WriteLine($"  Panel: {panel.Tab} / {panel.Name}");
                foreach (var item in panel.GetItems().OfType<PushButton>())
                {
                    buttons.Add(item);
                    Console.WriteLine($"    Button: {item.Name} -> {item.ClassName}" + (item.AvailabilityClassName != null ? $" (availability {item.AvailabilityClassName})" : ""));
                }
            }
        }

        if (args.Length == 3)
            status = RunCommand(manifest, addins, buttons, controlled, args[1], args[2]);
        return status;
    }

    static int RunCommand(string manifest, List<XElement> addins, List<PushButton> buttons, ControlledApplication controlled, string className, string modelPath)
    {
        var entry = addins.FirstOrDefault(a => (string)a.Element("FullClassName") == className) ?? addins.First();
        var assembly = Load(manifest, entry);
        var type = assembly.GetType(className);
        if (type == null)
        {
            Console.WriteLine($"No command class {className} in {assembly.GetName().Name}");
            return 1;
        }
        var doc = Document.Open(modelPath);
        var uiapp = new UIApplication(new Application(controlled)) { ActiveUIDocument = new UIDocument(doc) };
        var before = new HashSet<ElementId>(new FilteredElementCollector(doc).ToElementIds());
        Console.WriteLine($"Model {doc.Title}: {before.Count} elements");

        var availability = buttons.FirstOrDefault(b => b.ClassName == className)?.AvailabilityClassName
                           ?? (string)entry.Element("AvailabilityClassName");
        try
        {
            if (availability != null)
            {
                var check = (IExternalCommandAvailability)Activator.CreateInstance(assembly.GetType(availability, true));
                var available = check.IsCommandAvailable(uiapp, new CategorySet());
                Console.WriteLine($"{availability}: {(available ? "available" : "not available")}");
                if (!available) return 0;
            }
            var command = (IExternalCommand)Activator.CreateInstance(type);
            string message = "";
            var result = command.Execute(new ExternalCommandData(uiapp), ref message, new ElementSet());
            Console.WriteLine($"{className}: {result}" + (string.IsNullOrEmpty(message) ? "" : " - " + message));
        }
        catch (Exception e)
        {
            Console.WriteLine($"{className} failed: " + Describe(e));
            return 1;
        }
        foreach (var e in new FilteredElementCollector(doc).ToElements().Where(e => !before.Contains(e.Id)))
        {
            Console.WriteLine($"Added {e.GetType().Name} {e.Id} \"{e.Name}\"");
            if (e is PrintSetting ps)
                Console.WriteLine($"  paper placement {ps.PrintParameters.PaperPlacement}, zoom type {ps.PrintParameters.ZoomType}" +
                                  (doc.PrintManager.PrintSetup.CurrentPrintSetting == ps ? ", current print setting" : ""));
        }
        return 0;
    }

    static Assembly Load(string manifest, XElement addin)
    {
        var path = (string)addin.Element("Assembly");
        if (!Path.IsPathRooted(path)) path = Path.Combine(Path.GetDirectoryName(manifest), path);
        return Assembly.LoadFrom(path);
    }

    /// <summary>Names the assembly that failed to load, such as WPF's, which Mono does not have.</summary>
    static string Describe(Exception e)
    {
        while (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
        var text = e.GetType().Name + ": " + e.Message;
        if (e is FileNotFoundException f && f.FileName != null) text += " (needs " + f.FileName + ")";
        if (e is TypeLoadException t) text += (string.IsNullOrEmpty(t.TypeName) ? "" : " (type " + t.TypeName + ")");
        return text;
    }
}
