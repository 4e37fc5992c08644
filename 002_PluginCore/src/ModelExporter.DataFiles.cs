/*
 * Writes the data files of a Revit export. BuildGridLevelFile gathers grids and levels, then
 * BuildLevelSequence and BuildLevelElement turn them into a Grids/Levels XML file in the output
 * folder. RunExport drives RoomAreaExporter and reads its counts back. SaveViewExport hands one
 * view to a single-use ViewDataWriter. That writer collects the view's visible elements and their
 * types, and writes each element's parameters. While it does so it fills enum-to-id dictionaries,
 * and it emits those last as lookup tables, so its steps must run in the order Write calls them.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Input;
using System.Text;
using System.Xml.Linq;
using System.Xml.Serialization;
using Autodesk.Revit;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.ExtensibleStorage;
using Autodesk.Revit.UI;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB.IFC;
using Newtonsoft.Json;
using PluginCore.RPC;
using Autodesk.Revit.DB.Structure;

public sealed partial class ModelExporter
{
    /// <summary>
    /// Job descriptor that always reports Revit as the CAD program and converts the given time into
    /// RequestTimeout.
    /// </summary>
    private sealed class RevitTimedJob : TypeNameBinder
    {
        public RevitTimedJob(string fileName, int fileID, string cadType, int ipcExTime) : base(fileName, fileID, cadType, CADProgramEnum.Revit)
        {
            // The value is multiplied by 60 and by 1000, so 5 gives 300000. The product is an int,
            // so inputs above 35791 overflow it.
            RequestTimeout = ipcExTime * 60 * 1000; //転換
        }
    }

    /// <summary>
    /// Returns null and writes no file when the model has no grids or no levels. Otherwise it saves
    /// the XML under the same decoded name that labels the returned plan. Grids are grouped by the
    /// name the delegate yields, and levels are sorted by ascending elevation, so the first level
    /// is the lowest.
    /// </summary>
    private static LabelledPlan BuildGridLevelFile(Document doc, string outputDirectory, byte[] config, Vector3D context)
    {
        var grids = new FilteredElementCollector(doc).OfClass(typeof(Grid)).Cast<Grid>().GroupBy(DelegateCache.Instance.GetGridNameValue).ToList();
        var levels = new FilteredElementCollector(doc).OfClass(typeof(Level)).Cast<Level>().OrderBy(lvl => lvl.Elevation).ToList();
        if (!grids.Any() || !levels.Any())
        {
            return null;
        }

        var id = StringResolver.Decode(344089780);
        var result = new LabelledPlan(id);
        // The levels list is non-empty here, so BuildLevelSequence does not take its null branch.
        var dataElem = BuildLevelSequence(doc, grids, levels, config, context);
        var xdoc = new XDocument();
        // The Levels element built above is wrapped in a root element named Grids.
        var xml = new XElement("Grids");
        xdoc.Add(xml);
        xml.Add(dataElem);
        xdoc.Save(Path.Combine(outputDirectory, id));
        return result;
    }

    /// <summary>
    /// Only the lowest level receives Grid children. The highest level is appended after it without
    /// grids. A grid is skipped when its name is shared by more than one grid or when it is curved.
    /// </summary>
    private static XElement BuildLevelSequence(Autodesk.Revit.DB.Document doc, IEnumerable<IGrouping<string, Autodesk.Revit.DB.Grid>> grids, IList<Autodesk.Revit.DB.Level> levels, byte[] configHash, Vector3D context)
    {
        XElement root = new XElement("Levels");
        var firstLevel = levels.FirstOrDefault();
        if (firstLevel == null)
        {
            return null;
        }

        // The trailing 0 fills BuildLevelElement's byte parameter, which that method does not
        // read.
        XElement levelElem = BuildLevelElement(configHash, firstLevel, 0);
        foreach (var namedGrids in grids)
        {
            if (namedGrids.Count() > 1)
            {
                continue; //一つだけ対象にする
            }
            var grid = namedGrids.FirstOrDefault();
            if (grid != null)
            {
                if (grid.IsCurved)
                {
                    continue;
                }

                // Endpoints are converted from feet to meters before the context offset is
                // applied, so context is taken to be in meters.
                var startPoint = UnitConversion.FeetToMeters(grid.Curve.GetEndPoint(0));
                var endPoint = UnitConversion.FeetToMeters(grid.Curve.GetEndPoint(1));
                //    Autodesk側のプラスマイナス変換
                startPoint = new XYZ(-(startPoint.X + context.Z), startPoint.Y + context.X, startPoint.Z);
                // The shift and sign flip map X to -(X + context.Z) and Y to Y + context.X. For
                // example, X=10, Y=5, context.X=2 and context.Z=3 give X=-13 and Y=7. The Z value
                // is kept unchanged.
                endPoint = new XYZ(-(endPoint.X + context.Z), endPoint.Y + context.X, endPoint.Z);

                // Each point is written as Y, then the decoded separator, then X, using invariant
                // culture so the decimal mark does not depend on the machine locale.
                string start = startPoint.Y.ToString(StringResolver.Decode(344089644), CultureInfo.InvariantCulture) + StringResolver.Decode(344073742) + startPoint.X.ToString(StringResolver.Decode(344089644), CultureInfo.InvariantCulture);
                string end = endPoint.Y.ToString(StringResolver.Decode(344089644), CultureInfo.InvariantCulture) + StringResolver.Decode(344073742) + endPoint.X.ToString(StringResolver.Decode(344089644), CultureInfo.InvariantCulture);
                XElement gridElem = new XElement("Grid");
                levelElem.Add(gridElem);
                gridElem.SetAttributeValue(StringResolver.Decode(344077602), TextSanitizer.Sanitize(grid.Name, StringResolver.Decode(344074151)));
                gridElem.SetAttributeValue("Start", start);
                gridElem.SetAttributeValue("End", end);
            }
        }
        root.Add(levelElem);
        // With levels sorted ascending, the last entry is the highest level.
        var secondLevel = levels.LastOrDefault();

        // Comparing UniqueId keeps a single-level model from writing the same level twice.
        if (secondLevel != null && secondLevel.UniqueId != firstLevel.UniqueId)
        {
            XElement secondLevelElem = BuildLevelElement(configHash, secondLevel, 0);
            root.Add(secondLevelElem);
        }
        return root;
    }

    /// <summary>
    /// Emits one Level with an identifier attribute and its elevation in meters. The identifier is
    /// HashWithSalt of the level's UniqueId and the config bytes rather than the raw UniqueId.
    /// </summary>
    private static XElement BuildLevelElement(byte[] configHash, Level level, byte unused)
    {
        XElement levelElem = new XElement("Level");
        levelElem.Add(new XAttribute(StringResolver.Decode(344066496), RevitDocumentHelpers.HashWithSalt(level.UniqueId, configHash)));
        double value = UnitConversion.FeetToMeters(level.Elevation);
        double height = value;
        string hText = height.ToString(StringResolver.Decode(344089644), CultureInfo.InvariantCulture);
        levelElem.Add(new XAttribute("Elevation", hText));
        return levelElem;
    }

    /// <summary>
    /// All out values come from the same ReportWriter after Export has filled it. The return value
    /// is whatever SaveDocument produces.
    /// </summary>
    private static FileNode RunExport(Document doc, byte[] config, string path, string label, Dictionary<int, string> names, string option,
        out double scaleFactor, out string name,
        out int roomCount, out int recordCount, XYZ origin)
    {
        var f = new RoomAreaExporter.ReportWriter(path, "project",
        config, label, names, option);
        // Export fills the writer. The counts and the scale factor are read only after it has
        // run, and SaveDocument comes last.
        RoomAreaExporter.Export(doc, f, origin);
        scaleFactor = f.GetScaleFactor();
        name = f.GetName();
        roomCount = f.RoomCount;
        recordCount = f.GetRecordCount();
        return f.SaveDocument();
    }

    /// <summary>
    /// Writes the view's element XML into outputDirectory under a decoded file name and returns a
    /// descriptor carrying that same name. A new ViewDataWriter is created per call because Write
    /// throws on a second use.
    /// </summary>
    public static PluginDescriptor SaveViewExport(Document document, byte[] config,
        string outputDirectory, ElementIndexMap indexMap, View view, CylinderPairIndex sheetNumbers)
    {
        var mvdxmlPath = Path.Combine(outputDirectory, StringResolver.Decode(344089840));
        var exporter = new ViewDataWriter(document, sheetNumbers);
        exporter.Write(indexMap, view, config, document).Save(mvdxmlPath);

        return new PluginDescriptor(StringResolver.Decode(344089840));
    }

    /// <summary>
    /// Builds "family\name" from the family parameter's value string, e.g. family "Door" and name
    /// "D1" give "Door\D1". It returns the plain name when the value is empty or equals the name,
    /// or when reading the parameter throws.
    /// </summary>
    private static string ResolveDisplayName(Autodesk.Revit.DB.Element e)
    {
        string source = null;
        try
        {
            var v = e.get_Parameter(Autodesk.Revit.DB.BuiltInParameter.ELEM_FAMILY_PARAM).AsValueString();
            if (e.Name.Equals(v) || string.IsNullOrEmpty(v))
            {
                source = e.Name;
            }
            else
            {
                source = $"{v}\\{e.Name}";
            }
        }
        catch (Exception)
        {
            source = e.Name;
        }
        return source;
    }

    /// <summary>
    /// Collects the elements visible in one view plus their type elements and writes their
    /// parameters as XML. Category, storage type, display unit and parameter group values are
    /// registered in the dictionaries below as they are met, then listed as lookup tables.
    /// </summary>
    private sealed class ViewDataWriter
    {
        #region メンバ変数
        /// <summary>
        /// Visible instances first, followed by each distinct type element of those instances.
        /// </summary>
        private readonly List<Element> exportedElements = new List<Element>();

        /// <summary>
        /// These lookup dictionaries stay empty until BuildElementsSection registers values in
        /// them. BuildLookupSections must therefore run after it.
        /// </summary>
        private readonly Dictionary<StorageType, int> storageTypeIds = new Dictionary<StorageType, int>();
        /// <summary>
        /// Keyed by category id integer. Only the first Category object seen for an id is kept.
        /// </summary>
        private readonly Dictionary<int, Autodesk.Revit.DB.Category> categoryIds = new Dictionary<int, Autodesk.Revit.DB.Category>();
        private readonly Dictionary<Autodesk.Revit.DB.DisplayUnitType, int> displayUnitIds = new Dictionary<Autodesk.Revit.DB.DisplayUnitType, int>();
        private readonly Dictionary<Autodesk.Revit.DB.BuiltInParameterGroup, int> parameterGroupIds = new Dictionary<Autodesk.Revit.DB.BuiltInParameterGroup, int>();
        private readonly Document document;
        /// <summary>
        /// Set only once Write completes, after which Write refuses further calls.
        /// </summary>
        private bool written = false;
        /// <summary>
        /// May be null. In that case no SheetNumber attributes are written.
        /// </summary>
        private readonly CylinderPairIndex linkResolver;
        #endregion

        public ViewDataWriter(Document doc, CylinderPairIndex sheetNumberProvider)
        {
            this.document = doc;
            this.linkResolver = sheetNumberProvider;
        }

        /// <summary>
        /// XDocument を返す
        /// </summary>
        /// <returns>IFC 向け追加情報を含む XML ドキュメント</returns>
        public XDocument Write(ElementIndexMap cfgBin, Autodesk.Revit.DB.View view, byte[] context, Document document)
        {
            if (written)
            {
                throw new Exception("IfcExportAdditionalInfo はすでに使われています");
            }

            // The order matters. Types are appended only after instances are collected, and the
            // lookup tables are built after the element pass that fills their dictionaries.
            // Building them earlier would yield empty tables.
            CollectVisibleElements(view);
            AddElementTypes();
            var elemsElem = BuildElementsSection(cfgBin, view, document);
            var typesElem = BuildLookupSections();

            var doc = new XDocument();
            var root = new XElement("AdditionalInfo");
            doc.Add(root);

            // The Types section is placed before Elements even though it is built after them.
            root.Add(typesElem);
            root.Add(elemsElem);

            written = true;
            return doc;
        }

        /// <summary>
        /// the list of types like enum parameterGroup
        /// </summary>
        private XElement BuildLookupSections()
        {
            // Four tables in fixed order: categories, storage types, display units, parameter
            // groups. The middle two are named by their lowercased enum type name ("storagetype",
            // "displayunittype").
            XElement root = new XElement("Types");
            root.Add(BuildCategoryLookup(categoryIds));
            root.Add(BuildLookup(storageTypeIds, null));
            root.Add(BuildLookup(displayUnitIds, null));
            root.Add(BuildLookup(parameterGroupIds, "ParameterGroup"));
            return root;
        }

        /// <summary>
        /// Writes each registered category's name and id. The table code is "category", taken from
        /// the lowercased type name.
        /// </summary>
        private XElement BuildCategoryLookup(Dictionary<int, Autodesk.Revit.DB.Category> categories)
        {
            var typesElem = new XElement("Types");
            string code = typeof(Autodesk.Revit.DB.Category).Name.ToLower();

            typesElem.Add(new XAttribute(StringResolver.Decode(344077602), code));
            foreach (var d in categories)
            {
                var typeElem = new XElement(StringResolver.Decode(344066193));
                typeElem.Add(new XAttribute("Name", d.Value.Name.ToString()));
                typeElem.Add(new XAttribute("Value", d.Key));

                typesElem.Add(typeElem);
            }
            return typesElem;
        }

        /// <summary>
        /// Emits one entry per registered key with its id. The explicit name, if given, replaces
        /// the lowercased type name as the table code.
        /// </summary>
        private XElement BuildLookup<T>(Dictionary<T, int> ids, string name)
        {
            var typesElem = new XElement("Types");
            string code = name ?? typeof(T).Name.ToLower();

            typesElem.Add(new XAttribute(StringResolver.Decode(344077602), code));
            foreach (var d in ids)
            {
                var typeElem = new XElement(StringResolver.Decode(344066193));
                // Parameter groups also get their user-visible label from LabelUtils, with the
                // enum name kept in EnumName. The cast goes through object because a generic T
                // cannot be cast straight to the enum.
                if (d.Key is BuiltInParameterGroup)
                {
                    var group = (Autodesk.Revit.DB.BuiltInParameterGroup)(object)d.Key;
                    var fileName = Autodesk.Revit.DB.LabelUtils.GetLabelFor(group);

                    typeElem.Add(new XAttribute("Name", fileName));
                    typeElem.Add(new XAttribute("EnumName", d.Key.ToString()));
                }
                else
                {
                    typeElem.Add(new XAttribute("Name", d.Key.ToString()));
                }
                typeElem.Add(new XAttribute("Value", d.Value));

                typesElem.Add(typeElem);
            }
            return typesElem;
        }

        /// <summary>
        /// 要素についての XML 要素を返す
        /// </summary>
        private XElement BuildElementsSection(ElementIndexMap ifpConfig, Autodesk.Revit.DB.View view, Document sourceDocument)
        {
            // The catch blocks below increment these counters. A failing attribute or parameter is
            // skipped without aborting the element, and a failing element is skipped without
            // aborting the export.
            int typeExCount = 0;
            int exUnit = 0;
            int exValue = 0;
            int exId = 0;
            int exGroup = 0;
            int exAll = 0;
            Element element = null;
            var elementsElem = new XElement("Elements");
            string name = null;

            foreach (var exportedElement in exportedElements)
            {
                element = exportedElement;
                try
                {
                    // Unit and group separator control characters are turned into spaces before
                    // the text is sanitized for XML.
                    name = RevitDocumentHelpers.SanitizeXmlText(ResolveDisplayName(element).Replace('\u001F', ' ').Replace('\u001D', ' '));

                    var elemElem = new XElement(StringResolver.Decode(344066193));
                    elemElem.Add(new XAttribute("CategoryId", CategoryToId(element.Category)));
                    elemElem.Add(new XAttribute("Name", name));
                    elemElem.Add(new XAttribute("GUID", ifpConfig.GetOrAddIndex(element, false)));
                    elemElem.Add(new XAttribute("LocalId", element.Id.IntegerValue));
                    elemElem.Add(new XAttribute("TypeId", element.GetTypeId().IntegerValue));
                    elemElem.Add(new XAttribute(StringResolver.Decode(344066496), element.UniqueId));

                    // Every element gets this extra parameter carrying its formatted IFC export
                    // id. Its storage type and group are literals, so they do not register entries
                    // in the lookup dictionaries.
                    var paramPassParam = new XElement("Parameter");
                    paramPassParam.Add(new XAttribute("Name", "IfcElementPassProperty"));
                    paramPassParam.Add(new XAttribute("StorageType", 3));
                    paramPassParam.Add(new XAttribute(StringResolver.Decode(344066272), ExportIdHelper.Format(ExportUtils.GetExportId(sourceDocument, element.Id))));
                    paramPassParam.Add(new XAttribute(StringResolver.Decode(344066280), -5000100));

                    elemElem.Add(paramPassParam);

                    if (linkResolver != null)
                    {
                        var sheetNumber = linkResolver.LookupKey(element.Id.IntegerValue);
                        if (sheetNumber != null)
                        {
                            elemElem.Add(new XAttribute("SheetNumber", sheetNumber));
                        }
                    }

                    // A parameter is dropped when it has no name or value, when its size exceeds
                    // 1024, when it is a hidden built-in definition, or when it has one of the
                    // listed names. A hidden "Linked Element" passes the first check but is still
                    // dropped by the name check.
                    foreach (Parameter param in element.Parameters)
                    {
                        try
                        {
                            var pName = RevitDocumentHelpers.SanitizeXmlText(param.Definition.Name);
                            if (string.IsNullOrEmpty(pName) || !param.HasValue)
                            {
                                continue;
                            }

                            // GetParameterSize returns 1200 for StorageType.None and for
                            // unreadable strings, so such parameters are always skipped. Strings
                            // longer than 1024 characters are skipped too.
                            if (GetParameterSize(param) > 1024)
                            {
                                continue;
                            }

                            //Revitネイティブ属性なので排除
                            //Design Option
                            //Linked Element
                            //Category-Without-Parameters
                            //Work Plane
                            if (param.Definition is Autodesk.Revit.DB.InternalDefinition id && !id.Visible
                                && pName != "Linked Element")
                            {
                                continue;
                            }
                            if (pName == "Design Option"
                                || pName == "Linked Element"
                                || pName == "Category-Without-Parameters"
                                || pName == "Work Plane"
                                || pName == ""
                                || pName == null)
                            {
                                continue;
                            }

                            var paramElem = new XElement("Parameter");
                            paramElem.Add(new XAttribute("Name", pName));

                            try
                            {
                                // Calling StorageTypeToId also registers the storage type for the
                                // lookup table.
                                paramElem.Add(new XAttribute("StorageType", StorageTypeToId(param.StorageType)));
                            }
                            catch
                            {
                                typeExCount++;
                            }

                            // A DisplayUnitType is written only for Double parameters that
                            // IsUnitBasedType accepts.
                            if (param.StorageType == Autodesk.Revit.DB.StorageType.Double)
                            {
                                try
                                {
                                    if (RevitDocumentHelpers.IsUnitBasedType(param))
                                    {
                                        paramElem.Add(new XAttribute("DisplayUnitType", DisplayUnitToId(param.DisplayUnitType)));
                                    }
                                }
                                catch
                                {
                                    exUnit++;
                                }
                            }
                            try
                            {
                                // The value written is the display string, not the raw stored
                                // value. A null result becomes an empty attribute.
                                var v = RevitDocumentHelpers.SanitizeXmlText(RevitDocumentHelpers.GetParameterDisplayValue(param, element.Document));
                                if (v == null) v = string.Empty;
                                paramElem.Add(new XAttribute(StringResolver.Decode(344066272), v));

                                if (param.StorageType == Autodesk.Revit.DB.StorageType.Integer)
                                {
                                    try
                                    {
                                        // When an Integer parameter's display text does not parse
                                        // as an int, the StorageType attribute is rewritten to the
                                        // String id. If that attribute was never added, Attribute
                                        // returns null, the dereference throws, and the error is
                                        // logged.
                                        if (!int.TryParse(v, out var i))
                                        {
                                            var attribute = paramElem.Attribute("StorageType");
                                            attribute.Value = StorageTypeToId(Autodesk.Revit.DB.StorageType.String).ToString();
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        ErrorLogger.GetInstance().Log(StringResolver.Decode(344069999) + pName + StringResolver.Decode(344070016), ex, false, false);
                                    }
                                }

                                if (param.StorageType == Autodesk.Revit.DB.StorageType.Double)
                                {
                                    try
                                    {
                                        // Same downgrade for Double parameters. double.TryParse
                                        // here uses the current culture, and a failure inside is
                                        // silently ignored.
                                        if (!double.TryParse(v, out var i))
                                        {
                                            var attribute = paramElem.Attribute("StorageType");
                                            attribute.Value = StorageTypeToId(Autodesk.Revit.DB.StorageType.String).ToString();
                                        }
                                    }
                                    catch
                                    {
                                    }
                                }
                            }
                            catch
                            {
                                exValue++;
                            }

                            try
                            {
                                // Registers the parameter group so it appears in the
                                // ParameterGroup table.
                                paramElem.Add(new XAttribute(StringResolver.Decode(344066280), ParameterGroupToId(param.Definition.ParameterGroup)));
                            }
                            catch
                            {
                                exGroup++;
                            }
                            // The parameter is still added when some of its attributes failed
                            // above.
                            elemElem.Add(paramElem);
                        }
                        catch
                        {
                            exId++;
                        }
                    }
                    // Only reached when nothing in the element-level steps threw, so a failing
                    // element is left out entirely.
                    elementsElem.Add(elemElem);
                }
                catch
                {
                    exAll++;
                }
            }
            return elementsElem;
        }

        /// <summary>
        /// A null category maps to 0 and registers nothing. Otherwise the id is the category's own
        /// integer id, registered on first sight.
        /// </summary>
        private int CategoryToId(Autodesk.Revit.DB.Category a)
        {
            if (a == null) return 0;
            int b = a.Id.IntegerValue;
            if (!categoryIds.ContainsKey(b))
            {
                categoryIds[b] = a;
            }
            return b;
        }

        private int DisplayUnitToId(Autodesk.Revit.DB.DisplayUnitType a)
        {
            return GetOrAddId(displayUnitIds, a);
        }

        /// <summary>
        /// Estimates a parameter's size to filter out large values. Integer and ElementId give 4
        /// and Double gives 8. A string gives the length of AsString, or of AsValueString when that
        /// is null. In all other string cases the result is 1200.
        /// </summary>
        private int GetParameterSize(Autodesk.Revit.DB.Parameter parameter)
        {
            int result = default;

            switch (parameter.StorageType)
            {
                case Autodesk.Revit.DB.StorageType.None:
                    return 1200;
                case Autodesk.Revit.DB.StorageType.Integer:
                    return BitConverter.GetBytes(parameter.AsInteger()).Length;
                case Autodesk.Revit.DB.StorageType.Double:
                    return BitConverter.GetBytes(parameter.AsDouble()).Length;
                case Autodesk.Revit.DB.StorageType.String:
                    try
                    {
                        if (parameter.AsString() != null)
                        {
                            result = parameter.AsString().ToCharArray().Length;
                            return result;
                        }

                        if (parameter.AsValueString() != null)
                        {
                            result = parameter.AsValueString().ToCharArray().Length;
                            return result;
                        }
                    }
                    catch (Exception)
                    {
                        result = 1200;
                        return result;
                    }
                    return 1200;
                case Autodesk.Revit.DB.StorageType.ElementId:
                    return BitConverter.GetBytes(parameter.AsElementId().IntegerValue).Length;
            }

            // Reached only for storage types not handled by the cases above.
            return 0;
        }

        private int StorageTypeToId(Autodesk.Revit.DB.StorageType type)
        {
            return GetOrAddId(storageTypeIds, type);
        }

        private int ParameterGroupToId(Autodesk.Revit.DB.BuiltInParameterGroup group)
        {
            return GetOrAddId(parameterGroupIds, group);
        }

        /// <summary>
        /// The id stored for a new key is its GetHashCode, computed once and cached. The same key
        /// always maps to the same id within one writer.
        /// </summary>
        private int GetOrAddId<T>(Dictionary<T, int> dict, T key)
        {
            if (!dict.ContainsKey(key))
            {
                dict[key] = key.GetHashCode();
            }

            return dict[key];
        }

        /// <summary>
        /// Keeps non-type elements whose geometry in this view is visible and contains at least one
        /// visible top-level object that is not a Curve. An element made only of curves, for
        /// example, is left out.
        /// </summary>
        private void CollectVisibleElements(Autodesk.Revit.DB.View view)
        {
            Options options = null;
            Element element = null;

            // The collector is scoped to the view, so only elements the view's collector returns
            // are considered.
            var coll = new FilteredElementCollector(document, view.Id);
            var geomOptions = document.Application.Create.NewGeometryOptions();
            if (options == null)
            {
                options = geomOptions;
            }

            // References are not needed and hidden geometry must not count towards visibility.
            options.ComputeReferences = false;
            options.IncludeNonVisibleObjects = false;

            if (view != null)
            {
                options.View = view;
            }

            foreach (var elem in coll.WhereElementIsNotElementType())
            {
                element = elem;
                if (element == null)
                {
                    continue;
                }

                // Elements with no geometry for these options are skipped.
                GeometryElement geom = element.get_Geometry(options);
                if (geom == null || geom.Visibility != Visibility.Visible)
                {
                    continue;
                }

                bool isVisible = false;

                foreach (var geomObject in geom)
                {
                    //曲線は除外
                    if (geomObject.Visibility == Visibility.Visible
                        && !(geomObject is Autodesk.Revit.DB.Curve))
                    {
                        isVisible = true;
                        break;
                    }
                }

                if (isVisible)
                {
                    exportedElements.Add(element);
                }
            }
        }

        /// <summary>
        /// Appends each distinct type of the collected instances once, keyed by type id, so a type
        /// shared by many instances appears once. Types that resolve to null are skipped.
        /// </summary>
        private void AddElementTypes()
        {
            Element el = null;

            var typeElements = new Dictionary<int, Element>();

            foreach (var element in exportedElements)
            {
                el = element;
                Element elType = document.GetElement(el.GetTypeId());
                if (elType == null)
                {
                    continue;
                }

                if (!typeElements.ContainsKey(elType.Id.IntegerValue))
                {
                    typeElements[elType.Id.IntegerValue] = elType;
                }
            }

            // Types are appended after the first loop finishes, because adding to exportedElements
            // while enumerating it would throw.
            foreach (var element in typeElements)
            {
                var elType = element.Value;
                exportedElements.Add(elType);
            }
        }
    }
}
