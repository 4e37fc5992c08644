/*
 * Writes side files for a Revit export and holds small helpers for ExportJob. The grid-and-level
 * package groups grids by a string key and sorts levels by elevation. It then builds an XML tree
 * in which the lowest level carries every straight, singly keyed grid, and the highest level, if
 * it is a different level, follows as a bare entry. ExecuteAndCollect runs one ExportHost request
 * and reads its results back only after Execute returns, while SaveLayout writes a DocumentCache
 * export into a temp folder. The nested classes hold state for predicates and sheet packaging, and
 * DelegateCache pairs static delegate slots with a singleton whose instance methods act as mapping
 * and filter functions.
 */
using Autodesk.Revit.DB;
using PluginCore.RPC;
using PluginCore.Upload.Models;
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Management;
using System.Xml.Linq;
using ExportItem = SetupWizard.ExportOptions.ExportItem;

public sealed partial class ExportJob
{
    private static NameOverrides CreateGridLevelPackage(
        Document doc,
        string savePath,
        byte[] tableMapping,
        Point3D tableOrigin)
    {
        // Grids sharing the same key from GetGridName end up in one group, so duplicate keys can
        // be detected and dropped later.
        List<IGrouping<string, Grid>> xGrids = new FilteredElementCollector(doc).OfClass(typeof(Grid))
            .Cast<Grid>()
            .GroupBy(DelegateCache.Instance.GetGridName).ToList();

        // Sorting by elevation makes the first list entry the lowest level and the last entry the
        // highest, which BuildGridSetElement relies on.
        List<Level> levels = new FilteredElementCollector(doc).OfClass(typeof(Level))
            .Cast<Level>()
            .OrderBy(dwg => dwg.Elevation).ToList();

        // Returns null, and writes no file, when the document has no grids or no levels, so
        // callers must handle a null package.
        if (!(xGrids.Any() && levels.Any()))
            return null;

        string name = StringTable.Get(-417516790);
        // The returned NameOverrides carries only the file name; the file itself is written under
        // savePath with that same name.
        NameOverrides result = new NameOverrides(name);

        // The built grid set is wrapped in a separate root element before the document is saved.
        XElement destOutput = BuildGridSetElement(doc, xGrids, levels, tableMapping, tableOrigin);
        XDocument xmlDocument = new XDocument();
        XElement root = new XElement(StringTable.Get(-417516779));
        xmlDocument.Add(root);
        root.Add(destOutput);
        xmlDocument.Save(Path.Combine(savePath, name));

        return result;
    }
    private static XElement BuildGridSetElement(
        Document doc,
        IEnumerable<IGrouping<string, Grid>> xGrids,
        IList<Level> levels,
        byte[] tableMapping,
        Point3D tableOrigin)
    {
        // Only the lowest and highest levels are emitted, and grids are attached only to the
        // lowest one.
        XElement cudXGrids = new XElement(StringTable.Get(-417516694));

        Level firstLevel = levels.FirstOrDefault();
        // Returns null if there are no levels; CreateGridLevelPackage has already ruled this out
        // before calling.
        if (firstLevel == null) return null;

        XElement level = BuildLevelElement(tableMapping, firstLevel, 0);

        foreach (IGrouping<string, Grid> grp in xGrids)
        {
            // A grouping always holds at least one grid, so this passes only keys that belong to
            // exactly one grid.
            if (!(grp.Count() > 1)) // ignore groups holding more than one grid
            {
                Grid rawGrid = grp.FirstOrDefault();

                // Curved grids are skipped because only the two end points of the curve are
                // written.
                if (rawGrid != null && !rawGrid.IsCurved)
                {
                    XYZ p0 = UnitConverter.FeetToMetres(rawGrid.Curve.GetEndPoint(0));
                    XYZ p1 = UnitConverter.FeetToMetres(rawGrid.Curve.GetEndPoint(1));

                    // Converts the metre coordinates into the table frame: X becomes -(X +
                    // origin.Z) and Y becomes Y + origin.X. For example, p0 = (2, 3, 5) with
                    // origin X = 10 and Z = 1 gives (-3, 13, 5).
                    p0 = new XYZ(-(p0.X + tableOrigin.Z), p0.Y + tableOrigin.X, p0.Z);
                    p1 = new XYZ(-(p1.X + tableOrigin.Z), p1.Y + tableOrigin.X, p1.Z);

                    // The transformed Y is written before X, both formatted with the invariant
                    // culture so the decimal separator does not follow the user's locale; for the
                    // point above the text is 13, then the separator, then -3.
                    string strP0 = p0.Y.ToString(StringTable.Get(-417516654), System.Globalization.CultureInfo.InvariantCulture) +
                        StringTable.Get(-417500752) + p0.X.ToString(StringTable.Get(-417516654), System.Globalization.CultureInfo.InvariantCulture);
                    string strP1 = p1.Y.ToString(StringTable.Get(-417516654), System.Globalization.CultureInfo.InvariantCulture) +
                        StringTable.Get(-417500752) + p1.X.ToString(StringTable.Get(-417516654), System.Globalization.CultureInfo.InvariantCulture);
                    XElement theXGrid = new XElement(StringTable.Get(-417516570));
                    // The grid element is attached before its attributes are set; since XElement
                    // is a reference type, attributes added afterwards still appear in the tree.
                    level.Add(theXGrid);

                    // The grid name is passed through TextSanitizer with a replacement table
                    // before it is stored.
                    theXGrid.SetAttributeValue(StringTable.Get(-417504612), TextSanitizer.ApplyReplacements(rawGrid.Name, StringTable.Get(-417501159)));
                    theXGrid.SetAttributeValue(StringTable.Get(-417516549), strP0);
                    theXGrid.SetAttributeValue(StringTable.Get(-417516593), strP1);
                }
            }
        }

        cudXGrids.Add(level);
        Level lastLevel = levels.LastOrDefault();
        // The levels are compared by UniqueId, so a document with a single level produces only one
        // level element.
        if (lastLevel != null && lastLevel.UniqueId != firstLevel.UniqueId)
        {
            XElement otherLevel = BuildLevelElement(tableMapping, lastLevel, 0);
            cudXGrids.Add(otherLevel);
        }

        return cudXGrids;
    }
    private static XElement BuildLevelElement(
        byte[] tableMapping,
        Level lvl,
        byte _k)
    {
        XElement levelNode = new XElement(StringTable.Get(-417516647));
        // The level's UniqueId is stored only in encrypted form, using the same tableMapping that
        // the caller supplies for the rest of the export.
        levelNode.Add(new XAttribute(StringTable.Get(-417505666),
            Encryptor.Encrypt(lvl.UniqueId, tableMapping)));

        // Elevation is converted from Revit's internal feet to metres and formatted like the grid
        // coordinates.
        double elevation = UnitConverter.FeetToMetres(lvl.Elevation);
        string elevationText = elevation.ToString(StringTable.Get(-417516654),
            System.Globalization.CultureInfo.InvariantCulture);

        levelNode.Add(new XAttribute(StringTable.Get(-417505552), elevationText));
        return levelNode;
    }

    private static FileReference2 ExecuteAndCollect(
        Document doc,
        byte[] tableMapping,
        string output,
        string name,
        Dictionary<int, string> tableScaling,
        string uniqueId,
        out double diff,
        out string rtc,
        out int axisMutex,
        out int eq,
        XYZ tableMap)
    {
        // Every out value comes from the request object, so each one must be read after
        // ExportHost.Execute has run on it.
        ExportHost.ExportRequest request = new ExportHost.ExportRequest(output, StringTable.Get(-417516674),
            tableMapping, name, tableScaling, uniqueId);
        ExportHost.Execute(doc, request, tableMap);
        diff = request.GetDuration();
        rtc = request.GetLog();
        axisMutex = request.ElementCount;
        eq = request.GetWarningCount();
        return request.GetResultFile();
    }
    public static ExportFormatInfo SaveLayout(
        Document doc,
        byte[] tableMapping, string tempDir, ElementIdMap elementIds,
        View view,
        FaceSignatureCache faceCache)
    {
        // The layout is written to a fixed file name inside tempDir, and the returned
        // ExportFormatInfo holds that bare name, not the full path.
        string path = Path.Combine(tempDir, StringTable.Get(-417516722));

        DocumentCache cache = new DocumentCache(doc, faceCache);

        // DocumentCache reuses faceCache while exporting the given element ids for this view.
        cache.Export(elementIds, view, tableMapping, doc)
            .Save(path);

        return new ExportFormatInfo(StringTable.Get(-417516722));
    }
    /// <summary>
    /// Builds a label as family, separator, name, and falls back to the bare name when the family
    /// is empty or equals the name.
    /// </summary>
    private static string GetElementLabel(Element element)
    {
        try
        {
            string familyName = element.get_Parameter(BuiltInParameter.ELEM_FAMILY_PARAM).AsValueString();

            if (string.IsNullOrEmpty(familyName) || element.Name.Equals(familyName))
                return element.Name;

            return familyName + StringTable.Get(-417503036) + element.Name;
        }
        catch (Exception) { return element.Name; }
    }

    private sealed class SheetExportState
    {
        public List<ElementReader> Elements;
        public string OutputFolder;
        public ViewSheet Sheet;
        public ExportResult View;
        public List<FileFormats.EntityDocument> Tags;
        public SetupWizard.ExportOptions PlacementOptions;
        public ExportItem ModelFile;
        /// <summary>
        /// Writes the rendered pages and embedded blobs to the zip first, then packages the
        /// elements either fitted to the sheet or placed at the view's scale.
        /// </summary>
        internal void PlaceViewsOnSheet(string packagePath)
        {
            RenderCache renderCache = new RenderCache();
            renderCache.Render(Elements);
            List<EmbeddedBlob> blobs = Elements.Where(item => item is EmbeddedBlob).Cast<EmbeddedBlob>().ToList();
            WriteEntriesToZip(OutputFolder, renderCache.RenderedPages, blobs);

            if (Sheet != null)
            {
                // On the sheet path, View must be an ExportTile at runtime; its U/V bounds become
                // the placement bounds, and the method returns without moving any elements.
                ExportTile tile = (ExportTile)(object)View;
                ViewPlacement sheetPlacement = new ViewPlacement();
                BoundingBox2 bounds = new BoundingBox2();
                bounds.Min = new Double2(tile.Bounds.Min.U, tile.Bounds.Min.V);
                bounds.Max = new Double2(tile.Bounds.Max.U, tile.Bounds.Max.V);
                sheetPlacement.SetBounds(bounds);
                sheetPlacement.SetScaleMode(ScaleMode.FitToSheet);
                sheetPlacement.SetLayout(LayoutMode.Scaled);
                sheetPlacement.SetEnabled(true);
                sheetPlacement.SetRootPath(TempStorage.GetSharedRootPath());
                SheetPackager.Package(Elements, Tags, packagePath, sheetPlacement);
                return;
            }

            Point3D origin = AngleConverter.ToPoint(View.GetOrigin());
            Double2 offset = origin.Offset;

            // Each item is shifted by minus the view origin plus the bounds minimum divided by
            // scale. For example, origin offset (5,2), minimum (100,40) and scale 20 give a shift
            // of (0,0).
            Double2 minimum = new Double2(View.GetBounds().Min.U, View.GetBounds().Min.V) / View.Scale;
            foreach (ElementReader item in Elements)
            {
                item.WriteItem(-offset + minimum);
            }

            int scale;
            // With UnScaledViews set, the view scale is reset and the package uses scale 1;
            // otherwise the view's own scale is written.
            if (PlacementOptions.Generation.HasFlag(ModelGeneration.UnScaledViews))
            {
                View.ResetScale();
                scale = 1;
            }
            else
            {
                scale = View.Scale;
            }

            ViewPlacement viewPlacement = new ViewPlacement();
            // Zero-sized bounds are used here because the elements have already been offset in
            // place above.
            viewPlacement.SetBounds(new BoundingBox2(Double2.Origin(), Double2.Origin()));
            viewPlacement.SetScaleMode(ScaleMode.Unscaled);
            viewPlacement.SetLayout(LayoutMode.Scaled);
            viewPlacement.SetEnabled(true);
            viewPlacement.SetScale(scale);
            viewPlacement.SetRootPath(TempStorage.GetSharedRootPath());
            SheetPackager.Package(Elements, Tags, packagePath, viewPlacement);
        }

        internal bool MatchesExternalId(PririLorFile rfile)
        {
            // Uses ordinal string equality between the file's ExternalID and the model item's
            // ExternalId.
            return rfile.ExternalID == this.ModelFile.ExternalId;
        }
    }
    private sealed class KeyFilter
    {
        public HashSet<string> Keys;
        internal bool ContainsKey(KeyValuePair<string, string> pair)
        {
            // Keys must be assigned before use; only the pair's key is checked, never its value.
            return Keys.Contains(pair.Key);
        }
    }
    private sealed class FileNameMatcher
    {
        public string Target;
        internal bool MatchesName(FileReference2 file)
        {
            // FilePath is lowercased with the current culture and then compared ordinally, so
            // Target must already be lowercase to match.
            return file.FilePath.ToLower() == this.Target;
        }
    }
    [Serializable]
    private sealed partial class DelegateCache
    {
        /// <summary>
        /// Static delegate slots, each null until something assigns it; Instance below supplies
        /// methods that can fill them.
        /// </summary>
        public static Func<PluginCore.RPC.PririLorProperty, PluginCore.RPC.KeyValueIntString> PropertyToKeyValueCache;
        public static Func<Tuple<string, string>, RevitFmRoomMapping> TupleToFmRoomMappingCache;
        public static Func<Tuple<string, string>, RoomLevelMapping> TupleToRoomLevelMappingCache;
        public static Func<Element, bool> ElementBoundsCheck;
        public static Func<Element, bool> ElementLinkCheck;
        public static Func<ExportItem, string> ModelToStringCache;
        public static Func<ExportItem, string> ModelToNameCache;
        public static Func<ExportItem, bool> ModelIsActiveCheck;
        public static Func<ExportItem, bool> ModelIsNewCheck;
        public static Func<object, string> ObjectToStringCache;
        public static Func<string, bool> StringPredicateCache;
        public static Func<ExportItem, bool> ModelPredicateB;
        public static Func<ExportItem, string> ModelToLabelCache;
        public static Func<string, double, Footprint> NameAndScaleFactory;
        public static Func<FileReference2, bool> NamedItemPredicateA;
        public static Func<FileReference2, bool> NamedItemPredicateB;
        public static Predicate<PririLorFile> FileMatchPredicate;
        public static Func<PririLorFile, bool> FileCheckPredicate;
        public static Func<ExportOptions, long> ZoneToLongCache;
        public static Func<FileReference2, bool> NamedItemPredicateC;
        public static Func<FileReference2, bool> CachedEntryFilter;
        public static Func<ExportOptions, bool> ZoneFilterCache;
        public static Func<ExportItem, string> ModelToSomeStringCache;
        public static Func<ManagementObject, bool> ManagementObjectFilter;
        public static Func<ManagementObject, string> ManagementObjectNameSelector;
        public static Func<ElementReader, bool> ViewSheetFilter;
        public static Func<FileReference2, bool> NamedItemPredicateE;
        public static Func<FileReference2, bool> NamedItemPredicateF;
        public static Func<ZipArchiveEntry, bool> ZipEntryFilter;
        public static Func<UploadResultDrawingInfo, string> DrawingInfoNameSelector;
        public static Func<UploadResultDrawingInfo, int> DrawingInfoNumberSelector;
        public static Func<PririLorProperty, PluginCore.RPC.KeyValueIntString> PropertyToKeyValueCacheAlt;
        public static Func<Line, XYZ> LineToPointCache;

        public static Func<XYZ, double> PointToDoubleA;

        public static Func<XYZ, double> PointToDoubleB;

        public static Func<XYZ, double> PointToDoubleC;

        public static Func<Grid, string> GridNameSelector;

        public static Func<Level, double> LevelElevationSelector;

        public static readonly DelegateCache Instance = new DelegateCache();

        internal PluginCore.RPC.KeyValueIntString ToKeyValue(PririLorProperty prop)
        {
            PluginCore.RPC.KeyValueIntString idx = new PluginCore.RPC.KeyValueIntString();
            // Maps the property definition's master id to Key and its DummyString to Value.
            idx.Key = prop.PropertyDefinitionMasterID;
            idx.Value = prop.DummyString;
            return idx;
        }

        internal RevitFmRoomMapping ToRevitFmRoomMapping(Tuple<string, string> kvp)
        {
            RevitFmRoomMapping dic = new RevitFmRoomMapping();
            // Tuple order matters: Item1 is the FM match name and Item2 is the Revit parameter
            // name.
            dic.CalbedexFmMatchName = kvp.Item1;
            dic.RevitParameterName = kvp.Item2;
            return dic;
        }

        internal RoomLevelMapping ToRoomLevelMapping(Tuple<string, string> kvp)
        {
            RoomLevelMapping dic = new RoomLevelMapping();
            // Item1 is read as the room UniqueId and Item2 as the level UniqueId.
            dic.RoomUniqueId = kvp.Item1;
            dic.LevelUniqueId = kvp.Item2;
            return dic;
        }

        internal bool HasBoundingBox(Element el)
        {
            // Passing null to get_BoundingBox asks for the model bounding box rather than a
            // view-specific one.
            return el.get_BoundingBox(null) != null;
        }

        internal bool IsExportableElement(Element el)
        {
            // The checks short-circuit in order: elements without bounds, Revit link types, CAD
            // link types, then anything IsCategoryDefined rejects.
            if (el.get_BoundingBox(null) == null)
                return false;

            if (el is RevitLinkType)
                return false;

            if (el is CADLinkType)
                return false;

            if (!IsCategoryDefined(el))
                return false;

            return true;
        }

        internal string GetDisplayName(ExportItem t1)
        {
            return t1.DisplayName;
        }

        internal string GetExternalId(ExportItem t2)
        {
            return t2.ExternalId;
        }

        internal bool IsNewStatus(ExportItem t5)
        {
            // True only for items whose status is New; IsNewRecord below applies the same test.
            return t5.Status == ExportItem.ItemStatus.New;
        }

        internal bool IsNewRecord(ExportItem t4)
        {
            return t4.Status == ExportItem.ItemStatus.New;
        }

        internal bool StartsWithPrefix(string ext)
        {
            // Uses the culture-sensitive StartsWith overload, and a null ext throws.
            return ext.StartsWith(StringTable.Get(-417506268));
        }
    }
}
