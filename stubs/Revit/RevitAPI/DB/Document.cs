// Stand-in for the host's Autodesk.Revit.DB.Document: the elements of a small model file.
// Model file format (XML): <model title=".." path=".." family="false">
//   <element id="1" class="Level" name="Level 1" category="Levels" categoryId="-2000240" elevation="0">
//     <parameter name="Mark" type="String" value="W1" builtIn="ALL_MODEL_MARK"/>
//   </element> ... </model>
// A parameter may name its ParameterType (parameterType="Length"); else it follows its storage type.
// "class" names a class of this namespace (Level, ViewPlan, ViewSheet, Wall, ...), Element when absent.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using Autodesk.Revit.ApplicationServices;

namespace Autodesk.Revit.DB
{
    public class Document : IDisposable
    {
        readonly Dictionary<int, Element> elements = new Dictionary<int, Element>();
        readonly Dictionary<int, Category> categories = new Dictionary<int, Category>();
        int nextId = 100000;

        public Document(string title = "Untitled", string pathName = "")
        {
            Title = title;
            PathName = pathName;
            PrintManager = new PrintManager(this);
        }

        public string Title { get; }
        public string PathName { get; }
        public bool IsFamilyDocument { get; internal set; }
        public bool IsReadOnly { get; internal set; }
        public bool IsValidObject => true;
        public PrintManager PrintManager { get; }
        public View ActiveView { get; internal set; }
        public Application Application { get; internal set; }
        internal Transaction OpenTransaction { get; set; }
        internal Units Units { get; set; } = new Units(UnitSystem.Metric);

        /// <summary>Reads a model file in the format above.</summary>
        public static Document Open(string path)
        {
            var root = XDocument.Load(path).Root;
            var doc = new Document((string)root.Attribute("title") ?? System.IO.Path.GetFileNameWithoutExtension(path),
                                   (string)root.Attribute("path") ?? System.IO.Path.GetFullPath(path));
            doc.IsFamilyDocument = (bool?)root.Attribute("family") ?? false;
            foreach (var x in root.Elements("element"))
            {
                var typeName = "Autodesk.Revit.DB." + ((string)x.Attribute("class") ?? "Element");
                var type = typeof(Document).Assembly.GetType(typeName) ?? throw new FormatException("No element class " + typeName);
                var e = (Element)Activator.CreateInstance(type, true);
                e.Id = new ElementId((int)x.Attribute("id"));
                e.Name = (string)x.Attribute("name") ?? "";
                e.UniqueId = (string)x.Attribute("uniqueId") ?? Guid.NewGuid() + "-" + e.Id.IntegerValue.ToString("x8");
                if (x.Attribute("level") != null) e.LevelId = new ElementId((int)x.Attribute("level"));
                if (x.Attribute("type") != null) e.TypeId = new ElementId((int)x.Attribute("type"));
                if (x.Attribute("category") != null)
                    e.Category = doc.GetOrAddCategory((string)x.Attribute("category"), (int?)x.Attribute("categoryId") ?? -1);
                foreach (var p in x.Elements("parameter"))
                {
                    var st = (StorageType)Enum.Parse(typeof(StorageType), (string)p.Attribute("type") ?? "String");
                    var raw = (string)p.Attribute("value");
                    object v = raw == null ? null
                        : st == StorageType.Double ? (object)double.Parse(raw, CultureInfo.InvariantCulture)
                        : st == StorageType.Integer ? (object)int.Parse(raw, CultureInfo.InvariantCulture)
                        : st == StorageType.ElementId ? (object)new ElementId(int.Parse(raw, CultureInfo.InvariantCulture))
                        : raw;
                    var bip = p.Attribute("builtIn") != null ? (BuiltInParameter)Enum.Parse(typeof(BuiltInParameter), (string)p.Attribute("builtIn")) : BuiltInParameter.INVALID;
                    var added = e.AddParameter((string)p.Attribute("name"), st, v, bip);
                    if (p.Attribute("parameterType") != null) added.Definition.ParameterType = (ParameterType)Enum.Parse(typeof(ParameterType), (string)p.Attribute("parameterType"));
                }
                e.Read(x);
                doc.Add(e);
            }
            var active = (int?)root.Attribute("activeView");
            doc.ActiveView = active.HasValue ? doc.GetElement(new ElementId(active.Value)) as View : doc.elements.Values.OfType<View>().FirstOrDefault();
            return doc;
        }

        internal Category GetOrAddCategory(string name, int id)
        {
            if (!categories.TryGetValue(id, out var c)) categories[id] = c = new Category(name, id);
            return c;
        }

        /// <summary>Adds a new element; only inside an open transaction, as in the host.</summary>
        internal T Create<T>(T e, string name) where T : Element
        {
            if (OpenTransaction == null)
                throw new Autodesk.Revit.Exceptions.ModificationOutsideTransactionException("Attempt to modify the model outside of transaction.");
            e.Id = new ElementId(nextId++);
            e.Name = name;
            e.UniqueId = Guid.NewGuid() + "-" + e.Id.IntegerValue.ToString("x8");
            Add(e);
            OpenTransaction.Created.Add(e.Id.IntegerValue);
            return e;
        }

        internal void Add(Element e)
        {
            e.Document = this;
            elements[e.Id.IntegerValue] = e;
        }

        internal void Remove(ElementId id) => elements.Remove(id.IntegerValue);

        internal IEnumerable<Element> AllElements => elements.Values;

        public Element GetElement(ElementId id) => id != null && elements.TryGetValue(id.IntegerValue, out var e) ? e : null;
        public Element GetElement(string uniqueId) => elements.Values.FirstOrDefault(e => e.UniqueId == uniqueId);

        public ICollection<ElementId> Delete(ElementId id)
        {
            if (OpenTransaction == null)
                throw new Autodesk.Revit.Exceptions.ModificationOutsideTransactionException("Attempt to modify the model outside of transaction.");
            var removed = new List<ElementId>();
            if (elements.TryGetValue(id.IntegerValue, out var e))
            {
                OpenTransaction.Deleted.Add(e);
                Remove(id);
                removed.Add(id);
            }
            return removed;
        }

        public Units GetUnits() => Units;
        public void Regenerate() { }
        public void Dispose() { }

        /// <summary>The model's survey location; the internal origin at the shared origin unless set.</summary>
        public ProjectLocation ActiveProjectLocation { get; internal set; } = new ProjectLocation(new ProjectPosition(0, 0, 0, 0));
    
        /// <summary>The first element type of the group that the model holds (its default), or InvalidElementId.</summary>
        public ElementId GetDefaultElementTypeId(ElementTypeGroup group) =>
            (group == ElementTypeGroup.ViewType3D ? AllElements.OfType<ViewFamilyType>().FirstOrDefault()?.Id : null) ?? ElementId.InvalidElementId;

        /// <summary>Writes the image of the view: the stand-in renders nothing, so the PNG is blank (one white pixel).
        /// A set of views gives one file a view, its path carrying the view's suffix (ImageExportOptions.GetFileName).</summary>
        public void ExportImage(ImageExportOptions options)
        {
            var png = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAIAAACQd1PeAAAADElEQVR4nGP4//8/AAX+Av4N70a4AAAAAElFTkSuQmCC");
            if (options.ExportRange != ExportRange.SetOfViews)
                System.IO.File.WriteAllBytes(options.FilePath, png);
            else
                foreach (var id in options.viewsAndSheets)
                    System.IO.File.WriteAllBytes(System.IO.Path.Combine(System.IO.Path.GetDirectoryName(options.FilePath),
                        System.IO.Path.GetFileNameWithoutExtension(options.FilePath) + ImageExportOptions.GetFileName(this, id) + System.IO.Path.GetExtension(options.FilePath)), png);
        }

        /// <summary>Exports the views to a file in the folder ("name" with the format's extension unless it has one).
        /// The stand-in draws nothing: the file lists the exported views, one name a line.</summary>
        public bool Export(string folder, string name, ICollection<ElementId> views, DWGExportOptions options) =>
            WriteExport(folder, name, ".dwg", views.Select(GetElement).OfType<View>());
        public bool Export(string folder, string name, ViewSet views, DWFExportOptions options) =>
            WriteExport(folder, name, options is DWFXExportOptions ? ".dwfx" : ".dwf", views.items);
        public bool Export(string folder, string name, IFCExportOptions options) =>
            WriteExport(folder, name, ".ifc", new[] { GetElement(options.FilterViewId) as View ?? ActiveView }.Where(v => v != null));

        bool WriteExport(string folder, string name, string extension, IEnumerable<View> views)
        {
            if (!System.IO.Directory.Exists(folder))
                throw new Autodesk.Revit.Exceptions.InvalidPathArgumentException("The folder does not exist.");
            System.IO.File.WriteAllLines(System.IO.Path.Combine(folder, System.IO.Path.HasExtension(name) ? name : name + extension), views.Select(v => v.Name));
            return true;
        }

        BindingMap parameterBindings;
        public BindingMap ParameterBindings => parameterBindings ?? (parameterBindings = new BindingMap(this));
        Settings settings;
        public Settings Settings => settings ?? (settings = new Settings(this));

        /// <summary>The model's project information element; a model file without one gets it on first use, as every host model has one.</summary>
        public ProjectInfo ProjectInformation
        {
            get
            {
                var info = AllElements.OfType<ProjectInfo>().FirstOrDefault();
                if (info != null) return info;
                info = new ProjectInfo { Id = new ElementId(nextId++), Name = "Project Information", Category = Settings.Categories[BuiltInCategory.OST_ProjectInformation] };
                info.UniqueId = Guid.NewGuid() + "-" + info.Id.IntegerValue.ToString("x8");
                Add(info);
                parameterBindings?.Apply(info);
                return info;
            }
        }

        /// <summary>The family's own document, opened for editing (the same one each time).</summary>
        public Document EditFamily(Family loadedFamily) =>
            loadedFamily.familyDocument ?? (loadedFamily.familyDocument = new Document(loadedFamily.Name) { IsFamilyDocument = true, Application = Application });
        FamilyManager familyManager;
        public FamilyManager FamilyManager => IsFamilyDocument ? familyManager ?? (familyManager = new FamilyManager()) : null;

        /// <summary>Writes the model file (the format above: each element's id, class, name, category, level, type and parameters).</summary>
        public void SaveAs(string filepath, SaveAsOptions options)
        {
            if (System.IO.File.Exists(filepath) && !options.OverwriteExistingFile)
                throw new Autodesk.Revit.Exceptions.FileArgumentAlreadyExistsException("The file already exists.");
            new XDocument(new XElement("model", new XAttribute("title", Title), new XAttribute("family", IsFamilyDocument),
                AllElements.Select(e => new XElement("element",
                    new XAttribute("id", e.Id.IntegerValue), new XAttribute("class", e.GetType().FullName.Substring("Autodesk.Revit.DB.".Length)),
                    new XAttribute("name", e.Name), new XAttribute("uniqueId", e.UniqueId),
                    e.Category == null ? null : new[] { new XAttribute("category", e.Category.Name), new XAttribute("categoryId", e.Category.Id.IntegerValue) },
                    e.LevelId == ElementId.InvalidElementId ? null : new XAttribute("level", e.LevelId.IntegerValue),
                    e.TypeId == null ? null : new XAttribute("type", e.TypeId.IntegerValue),
                    e.parameters.Select(p => new XElement("parameter", new XAttribute("name", p.Definition.Name), new XAttribute("type", p.StorageType),
                        new XAttribute("parameterType", p.Definition.ParameterType),
                        p.BuiltIn == BuiltInParameter.INVALID ? null : new XAttribute("builtIn", p.BuiltIn),
                        !p.HasValue ? null : new XAttribute("value", p.StorageType == StorageType.Double ? p.AsDouble().ToString("R", CultureInfo.InvariantCulture)
                            : p.StorageType == StorageType.ElementId ? p.AsElementId().IntegerValue.ToString(CultureInfo.InvariantCulture) : p.AsValueString())))))))
                .Save(filepath);
        }
    }
}
