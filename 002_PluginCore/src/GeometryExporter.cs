/*
 * Exports the geometry of a Revit document to a zip package that holds one XML description and a
 * set of binary buffers. ExportDocument sets the per-export state. ExportElements resolves a
 * material for each element and hands its geometry to AddGeometryElement, which recurses through
 * instances, solids and meshes and triangulates them into MeshBatch lists grouped by appearance.
 * Each batch is then welded, measured for transparent area and written by WriteBatch as XML nodes
 * that point at byte offsets in BufferSet streams. WriteDataBlocks delta-encodes the integer
 * streams and WriteArchive stores the XML and every stream as package parts. Fields such as
 * mirrorZ, activeView, IndexSource, Progress and the warning state are set by ExportDocument and
 * read by the writing methods, so ExportDocument has to run first.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Packaging;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Xml;
using System.Xml.Linq;
using Autodesk.Revit.DB;
using Calbedex.Plugins.Revit;

public sealed partial class GeometryExporter
{
    /// <summary>
    /// Set from ExportDocument's mirror argument. When true, WriteBatch negates the second written
    /// coordinate and reverses each triangle's winding.
    /// </summary>
    private bool mirrorZ;

    /// <summary>
    /// The view being exported, read by IsGraphicsStyleHidden to test category visibility. It can
    /// be null when exporting without a view.
    /// </summary>
    private View activeView;

    /// <summary>
    /// When non-null, every emitted triangle records an index from the per-element delegate, and
    /// WriteBatch adds a NormalIndices block. When null, no per-triangle ids are collected.
    /// </summary>
    public ElementIndexMap IndexSource;

    /// <summary>
    /// Optional receiver that is told about solids that produced triangles and about elements
    /// containing meshes or other non-curve objects. Every use is null-conditional.
    /// </summary>
    public CylinderPairIndex Progress;

    /// <summary>
    /// Created lazily through GetWarningLog. It collects one line for each material key whose
    /// colour computation failed.
    /// </summary>
    private string warningLog;

    /// <summary>
    /// Material keys already written to the warning log, so each key is reported at most once per
    /// export.
    /// </summary>
    private HashSet<string> reportedMaterials;

    /// <summary>
    /// Label of a built-in parameter, computed once per instance. It is used as a key into each
    /// element's ParametersMap to reach a system type id.
    /// </summary>
    private readonly string systemTypeLabel = LabelUtils.GetLabelFor((BuiltInParameter)(-1140334));

    /// <summary>
    /// Label of a second built-in parameter. The first token of its value is compared with the
    /// names of connector systems.
    /// </summary>
    private readonly string systemNameLabel = LabelUtils.GetLabelFor((BuiltInParameter)(-1140324));

    public GeometryExporter()
    {
    }

    /// <summary>
    /// Number format of a fixed culture with user overrides ignored, so the text of the
    /// Transparency attribute does not depend on the machine's regional settings.
    /// </summary>
    public static NumberFormatInfo NumberFormat = new CultureInfo("en-GB", useUserOverride: false).NumberFormat;

    /// <summary>
    /// Appends points to target with their components reordered Y, Z, X. With precision zero every
    /// point is copied. Otherwise each coordinate is multiplied by precision and truncated toward
    /// zero, and a point is skipped when its truncated triple is already in seen. Example with
    /// precision 100: (1.239, 0.5, 2.0) becomes the triple 50, 200, 123 and is appended as (0.5,
    /// 2.0, 1.23).
    /// </summary>
    private void AppendQuantizedPoints(List<XYZ> source, List<XYZ> target, float precision, HashSet<QuantizedPoint> seen)
    {
        // Dividing by a zero precision below would not give usable points, so this path skips both
        // quantizing and de-duplication.
        if (precision == 0f)
        {
            foreach (XYZ point in source)
            {
                target.Add(new XYZ(point.Y, point.Z, point.X));
            }

            return;
        }

        foreach (XYZ point in source)
        {
            QuantizedPoint quantized = default(QuantizedPoint);
            quantized.Y = (int)(point.Y * precision);
            quantized.Z = (int)(point.Z * precision);
            quantized.X = (int)(point.X * precision);

            // The caller shares seen across all batches of one export, so a point that repeats
            // across batches is appended only once.
            if (!seen.Contains(quantized))
            {
                seen.Add(quantized);
                target.Add(new XYZ(quantized.Y / precision, quantized.Z / precision, quantized.X / precision));
            }
        }
    }

    /// <summary>
    /// True for cylindrical, conical, Hermite and revolved faces, and false for all others, planar
    /// faces included. AddSolid passes the result as the two-sided flag of GetOrCreateBatch, so
    /// curved and flat faces of the same appearance land in different batches.
    /// </summary>
    private bool IsCurvedFace(Face face)
    {
        if (face is CylindricalFace)
        {
            return true;
        }

        if (face is ConicalFace)
        {
            return true;
        }

        if (face is HermiteFace)
        {
            return true;
        }

        if (face is RevolvedFace)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Never returns null. An unset log is replaced by an empty string first, so callers can append
    /// to the result directly.
    /// </summary>
    public string GetWarningLog()
    {
        if (warningLog == null)
        {
            warningLog = string.Empty;
        }

        return warningLog;
    }

    private void SetWarningLog(string value)
    {
        warningLog = value;
    }

    /// <summary>
    /// Creates the set on first use after ExportDocument has cleared it.
    /// </summary>
    private HashSet<string> GetReportedMaterials()
    {
        if (reportedMaterials == null)
        {
            reportedMaterials = new HashSet<string>();
        }

        return reportedMaterials;
    }

    private void SetReportedMaterials(HashSet<string> value)
    {
        reportedMaterials = value;
    }

    /// <summary>
    /// Runs one full export and returns the number of triangles written, including back faces added
    /// for two-sided geometry. transparentArea receives the summed area of triangles in transparent
    /// batches. points, when non-null, receives quantized vertices, and offset shifts every vertex
    /// before welding.
    /// </summary>
    public int ExportDocument(Document document, string path, bool mirror, bool regenerate, View view, out double transparentArea, List<XYZ> points, float precision, XYZ offset, CylinderPairIndex progress)
    {
        // Resetting both warning fields keeps the messages and once-only reports of an earlier
        // export out of this one.
        SetWarningLog(null);
        SetReportedMaterials(null);
        Progress = progress;
        activeView = view;
        ErrorLogger.GetInstance().Log("Initialise export", null, false, true);

        // Regeneration, when requested, runs before any geometry is read, so the geometry reflects
        // outstanding model changes.
        if (regenerate)
        {
            document.Regenerate();
        }

        mirrorZ = mirror;
        // References are not requested and invisible objects are excluded. Attaching the view
        // makes the returned geometry follow that view, and the null check covers a factory that
        // returns no options.
        Options options = document.Application.Create.NewGeometryOptions();

        if (options != null)
        {
            options.ComputeReferences = false;
            options.IncludeNonVisibleObjects = false;

            if (view != null)
            {
                options.View = view;
            }
        }

        // The XML holds only structure. All coordinates and indices go into binary streams, which
        // the XML nodes reference by stream index and byte offset.
        XDocument xml = new XDocument(new XDeclaration("1.0", "UTF-8", "yes"));
        XElement root = new XElement("Elements");
        xml.Add(root);
        int triangleCount;

        using (MemoryStream xmlStream = new MemoryStream())
        {
            // With split false the set starts with one untyped stream, and ReserveSpace adds more
            // only when a stream would pass its size cap.
            using (BufferSet buffers = new BufferSet(false))
            {
                // The order matters. All geometry must be reserved and written into the streams
                // before WriteDataBlocks delta-encodes them in place and adds their DataBlock
                // nodes, and the XML is saved only after those nodes exist.
                triangleCount = ExportElements(document, xml, options, root, buffers, view, out transparentArea, points, precision, offset);
                WriteDataBlocks(root, buffers);
                XmlTextWriter writer = new XmlTextWriter(xmlStream, System.Text.Encoding.ASCII);
                xml.Save(writer);
                writer.Flush();
                ErrorLogger.GetInstance().Log("Create COLLADA file", null, false, true);
                // This runs inside the using block because disposing the BufferSet closes every
                // stream writer. WriteArchive rewinds the XML stream before copying it.
                WriteArchive(buffers, xmlStream, path);
            }
        }

        return triangleCount;
    }

    /// <summary>
    /// Works in two passes and returns the total triangle count. First, each non-type element is
    /// either written as a parameter-only Element node (spaces) or has its geometry triangulated
    /// into shared batches with a resolved material and colour override. Second, each non-empty
    /// batch is welded, measured, written and optionally sampled into points.
    /// </summary>
    private int ExportElements(Document document, XDocument xml, Options options, XElement root, BufferSet buffers, View view, out double transparentArea, List<XYZ> points, float precision, XYZ offset)
    {
        // With a view, only elements the view collector yields are visited; otherwise the whole
        // document is.
        FilteredElementCollector collector = view != null
            ? new FilteredElementCollector(document, view.Id)
            : new FilteredElementCollector(document);

        List<MeshBatch> batches = new List<MeshBatch>();
        List<MeshChunk> chunks = new List<MeshChunk>();
        int meshCount = 0;

        FilteredElementCollector categoryCollector = new FilteredElementCollector(document);

        // Elements of three built-in categories, merged by union, have their parameters written
        // before any geometry and regardless of the view, so their Element nodes come first under
        // the root.
        foreach (Element categoryElement in categoryCollector.OfCategory(
                     (BuiltInCategory)(-2001120)).UnionWith(new FilteredElementCollector(document).OfCategory(
                     (BuiltInCategory)(-2008087)).UnionWith(new FilteredElementCollector(document).OfCategory(
                     (BuiltInCategory)(-2000520)))))
        {
            WriteElementParameters(root, categoryElement);
        }

        GC.Collect();

        Transform transform = Transform.Identity;

        // Family documents are re-centred. For each reference plane whose "Is Reference" value is
        // nonzero, the plane origin is multiplied by the absolute normal components and summed,
        // and the transform then moves geometry by the negated sum. Example: normal (1,0,0)
        // through (2,5,0) adds (2,0,0), normal (0,1,0) through (7,3,0) adds (0,3,0), and geometry
        // shifts by (-2,-3,0).
        if (document.IsFamilyDocument)
        {
            XYZ origin = new XYZ(0.0, 0.0, 0.0);

            foreach (Element planeElement in new FilteredElementCollector(document).OfClass(typeof(ReferencePlane)))
            {
                ReferencePlane plane = planeElement as ReferencePlane;
                // The parameter is looked up by name, so a plane without it does not contribute.
                Parameter isReference = plane.ParametersMap.Contains("Is Reference") ? plane.ParametersMap["Is Reference"] : null;

                if (isReference != null && isReference.AsInteger() != 0)
                {
                    XYZ planeOrigin = plane.GetPlane().Origin;
                    XYZ normal = plane.GetPlane().Normal;
                    origin += new XYZ(planeOrigin.X * Math.Abs(normal.X), planeOrigin.Y * Math.Abs(normal.Y), planeOrigin.Z * Math.Abs(normal.Z));
                }
            }

            transform.Origin = -origin;
        }

        List<ParameterFilterElement> filters = new List<ParameterFilterElement>();

        // When view is null, calling GetFilters throws and the empty catch leaves the filter list
        // empty; any other failure has the same result. The reversed list is passed on to the
        // override lookup.
        try
        {
            filters = GetParameterFilters(view.GetFilters(), document, true);
        }
        catch
        {
        }

        // This can be null when gathering the map failed, and every use below checks for that.
        Dictionary<string, Material> systemMaterials = GetSystemTypeMaterials(document);

        foreach (Element element in collector.WhereElementIsNotElementType())
        {
            if (element != null)
            {
                bool materialOverridden = false;
                bool isSpace = false;

                // A failure while reading the category is rethrown as an export failure that names
                // the element and category ids, which stops the whole export.
                try
                {
                    isSpace = element?.Category?.Name == "Space";
                }
                catch (Exception ex)
                {
                    throw new UploadExporter.ExportFailedException(
                        $"Element with ID {element?.Id} has GeometricElement caught exception {ex.Message}" +
                        $"Category ID {element?.Category?.Id}");
                }

                // Spaces contribute only their parameters and no geometry.
                if (element?.Category != null && isSpace)
                {
                    WriteElementParameters(root, element);
                }
                else
                {
                    GeometryElement geometry = element.get_Geometry(options);

                    // Geometry that is hidden as a whole is skipped here. Individual objects
                    // inside it are checked later.
                    if (geometry != null && geometry.Visibility == Visibility.Visible)
                    {
                        // In family documents host objects are left out. In projects, every
                        // element with visible geometry is exported.
                        if (!document.IsFamilyDocument || !(element is HostObject))
                        {
                            Material material = null;
                            ColorOverride colorOverride = RevitElementHelper.GetElementOverride(document, view, filters, element);

                            // The material search tries three sources in order and stops at the
                            // first that yields a material: the element's system type, the systems
                            // of its connectors, and a parameter named MM_MATERIAL_REVIT. Any
                            // exception abandons the rest of the search and keeps what was found
                            // so far, which may be null.
                            try
                            {
                                // The system type's name is looked up in systemMaterials. A hit
                                // sets materialOverridden, which later makes this material win
                                // over per-face materials in AddSolid.
                                ElementId systemTypeId = element.ParametersMap.Contains(systemTypeLabel) ? element.ParametersMap[systemTypeLabel]?.AsElementId() : null;

                                if (systemTypeId != null)
                                {
                                    string systemTypeName = document.GetElement(systemTypeId)?.Name;
                                    if (systemTypeName != null && systemMaterials != null && systemMaterials.ContainsKey(systemTypeName))
                                    {
                                        systemMaterials.TryGetValue(systemTypeName, out Material systemMaterial);
                                        if (systemMaterial != null)
                                        {
                                            material = systemMaterial;
                                            materialOverridden = true;
                                        }
                                    }
                                }

                                if (material == null)
                                {
                                    // Only family instances that have an MEP model and at least
                                    // one connector are tried here.
                                    MEPModel mepModel = (element as FamilyInstance)?.MEPModel;

                                    if (mepModel != null && systemMaterials != null)
                                    {
                                        ConnectorManager connectorManager = mepModel.ConnectorManager;

                                        if (connectorManager != null && connectorManager.Connectors.Size > 0)
                                        {
                                            ConnectorSetIterator iterator = connectorManager.Connectors.ForwardIterator();
                                            // The parameter value is cut at the first comma or
                                            // space, so "SupplyAir 2, Return" gives "SupplyAir".
                                            // When the parameter is missing, the loop below does
                                            // not run.
                                            string systemName = element.ParametersMap.Contains(systemNameLabel) ? element.ParametersMap[systemNameLabel]?.AsString()?.Split(new[] { ',', ' ' })[0].Trim() : null;

                                            // Every connector attached to a system must name a
                                            // system whose first word equals that token, and a
                                            // single mismatch clears the material and stops.
                                            // Otherwise the last matching connector decides the
                                            // material, and materialOverridden is set even when
                                            // its type name is not in the dictionary and the
                                            // material stays null.
                                            while (systemName != null && iterator.MoveNext())
                                            {
                                                Connector connector = iterator.Current as Connector;

                                                if (connector?.MEPSystem?.GetTypeId() != null)
                                                {
                                                    if (connector.MEPSystem.Name.Split(' ')[0] != systemName)
                                                    {
                                                        material = null;
                                                        materialOverridden = false;
                                                        break;
                                                    }

                                                    string typeName = document.GetElement(connector.MEPSystem.GetTypeId()).Name;
                                                    systemMaterials.TryGetValue(typeName, out Material typeMaterial);
                                                    material = typeMaterial;
                                                    materialOverridden = true;
                                                }
                                            }
                                        }
                                    }
                                }

                                if (material == null)
                                {
                                    // Last fallback: a material referenced by id from a parameter
                                    // with this fixed name.
                                    Parameter materialParameter = element.ParametersMap.Contains("MM_MATERIAL_REVIT") ? element.ParametersMap["MM_MATERIAL_REVIT"] : null;

                                    if (materialParameter != null)
                                    {
                                        material = document.GetElement(materialParameter.AsElementId()) as Material;
                                    }
                                }
                            }
                            catch (Exception)
                            {
                            }

                            // A delegate is passed instead of a value, so an index is requested
                            // only for triangles actually emitted. Recursion starts at depth zero
                            // with the re-centring transform, which is the identity for projects.
                            AddGeometryElement(
                                document,
                                geometry,
                                element.Id.IntegerValue,
                                () => IndexSource.GetOrAddIndex(element, true),
                                batches,
                                transform,
                                element?.Category,
                                material,
                                materialOverridden,
                                colorOverride,
                                chunks,
                                0
                            );
                        }
                    }
                }
            }
        }

        int triangleCount = 0;
        transparentArea = 0.0;
        HashSet<QuantizedPoint> seen = new HashSet<QuantizedPoint>();
        // The offset's components are reordered so that, once WriteBatch writes Y, Z, X, the
        // written coordinates are shifted by offset.X, offset.Y and offset.Z in that order.
        XYZ shift = (offset != null)
            ? new XYZ(offset.Z, offset.X, offset.Y)
            : XYZ.Zero;

        GC.Collect();

        foreach (MeshBatch batch in batches)
        {
            // Batches that received no triangles are neither counted nor written, and they use up
            // no Mesh name.
            if (!batch.Indices.Any())
            {
                continue;
            }

            // The count includes back-face copies made for two-sided faces, because those are
            // separate index triples.
            triangleCount += batch.Indices.Count / 3;
            // Welding replaces each index with the position of its vertex in a list of unique
            // vertices, where PointComparer treats nearly equal points as one. Example: indices 0
            // to 5 over vertices A, B, C, A, C, D become 0, 1, 2, 0, 2, 3 over A, B, C, D.
            Dictionary<XYZ, int> vertexLookup = new Dictionary<XYZ, int>(new PointComparer());
            List<XYZ> uniqueVertices = new List<XYZ>();
            XYZ first = XYZ.Zero;
            XYZ second = XYZ.Zero;

            for (int i = 0; i < batch.Indices.Count; i++)
            {
                XYZ vertex = batch.Vertices[batch.Indices[i]] + shift;

                // For batches with a set appearance and positive transparency, every third index
                // closes a triangle. Half the length of the cross product of two edges is added to
                // transparentArea. Example: corners (0,0,0), (2,0,0) and (0,3,0) add 3.
                if (batch.Appearance != MaterialAppearance.Unset && batch.Appearance.Transparency > 0)
                {
                    switch (i % 3)
                    {
                        case 0:
                            first = vertex;
                            break;
                        case 1:
                            second = vertex;
                            break;
                        case 2:
                            transparentArea += (second - first).CrossProduct(vertex - first).GetLength() * 0.5;
                            break;
                    }
                }

                if (!vertexLookup.TryGetValue(vertex, out int vertexIndex))
                {
                    vertexIndex = uniqueVertices.Count;
                    vertexLookup.Add(vertex, vertexIndex);
                    uniqueVertices.Add(vertex);
                }

                batch.Indices[i] = vertexIndex;
            }

            // From here the batch holds only unique vertices, and its indices refer to them.
            batch.Vertices = uniqueVertices;

            // Unnamed batches get the ids Mesh0, Mesh1 and so on, counting only batches that are
            // actually written.
            if (batch.Id == string.Empty)
            {
                batch.Id = "Mesh" + meshCount++;
            }

            WriteBatch(batch, root, buffers);

            if (points != null)
            {
                AppendQuantizedPoints(uniqueVertices, points, precision, seen);
            }
        }

        return triangleCount;
    }

    /// <summary>
    /// Maps each MEP system type name to its material. When two types share a name the first one
    /// met keeps the entry, and types without a material are left out. Any exception discards the
    /// map and returns null.
    /// </summary>
    private Dictionary<string, Material> GetSystemTypeMaterials(Document document)
    {
        try
        {
            Dictionary<string, Material> materials = new Dictionary<string, Material>();

            foreach (MEPSystemType systemType in new FilteredElementCollector(document).OfClass(typeof(MEPSystemType)).WhereElementIsElementType().Select(element => element as MEPSystemType).Where(type => type != null))
            {
                Material material = document.GetElement(systemType.MaterialId) as Material;

                if (material != null && !materials.ContainsKey(systemType.Name))
                {
                    materials[systemType.Name] = material;
                }
            }

            return materials;
        }
        catch (Exception)
        {
            return null;
        }
    }

    /// <summary>
    /// Resolves the filter ids to elements and drops any that are not a ParameterFilterElement.
    /// With reverse set, the order the view returned is flipped.
    /// </summary>
    private static List<ParameterFilterElement> GetParameterFilters(ICollection<ElementId> filterIds, Document document, bool reverse)
    {
        List<ParameterFilterElement> filters = filterIds.Select(document.GetElement).OfType<ParameterFilterElement>().ToList();

        if (reverse)
        {
            filters.Reverse();
        }

        return filters;
    }

    /// <summary>
    /// Appends a mesh's triangles to a batch's vertex, index and element id lists and returns the
    /// number of triangles added. twoSided counts only when the global setting allows two-sided
    /// polygons, and then each triangle is followed by a copy with corners 0, 2, 1, which faces the
    /// other way. An element index is added per triangle, back faces included, only while
    /// IndexSource is set.
    /// </summary>
    private int AddMeshTriangles(Mesh mesh, Func<int> indexSource, List<XYZ> vertices, List<int> indices, List<int> elementIds, Transform transform, bool twoSided)
    {
        twoSided &= Calbedex.Plugins.Revit.Settings.Instance.AllowTwoSidedPolygons;
        int triangles = 0;

        if (mesh != null)
        {
            // When the mesh has more vertices than three per triangle, the mesh is expanded
            // so each triangle gets its own three vertices; otherwise the mesh's vertices are
            // appended and its indices are offset by the current vertex count.
            if (mesh.NumTriangles * 3 < mesh.Vertices.Count)
            {
                for (int t = 0; t < mesh.NumTriangles; t++)
                {
                    MeshTriangle triangle = mesh.get_Triangle(t);

                    for (int corner = 0; corner < 3; corner++)
                    {
                        XYZ vertex = triangle.get_Vertex(corner);
                        // The index is taken before the vertex is appended, so it equals the new
                        // vertex's position. With 10 vertices already present, the three corners
                        // get 10, 11 and 12.
                        indices.Add(vertices.Count);
                        vertices.Add(UnitConversion.FeetToMeters(transform.OfPoint(vertex)));
                    }

                    if (IndexSource != null)
                    {
                        elementIds.Add(indexSource());
                    }

                    triangles++;

                    if (twoSided)
                    {
                        // The back face reuses the three vertices just added, read from the end of
                        // the list in reversed order.
                        indices.Add(vertices.Count - 3);
                        indices.Add(vertices.Count - 1);
                        indices.Add(vertices.Count - 2);

                        if (IndexSource != null)
                        {
                            elementIds.Add(indexSource());
                        }

                        triangles++;
                    }
                }
            }
            else
            {
                for (int t = 0; t < mesh.NumTriangles; t++)
                {
                    MeshTriangle triangle = mesh.get_Triangle(t);

                    for (int corner = 0; corner < 3; corner++)
                    {
                        // Indices are offset by the vertex count before this mesh's vertices are
                        // appended below, so this loop must run first. With 10 vertices already
                        // present, triangle (0,1,2) is stored as 10, 11, 12.
                        indices.Add((int)triangle.get_Index(corner) + vertices.Count);
                    }

                    if (IndexSource != null)
                    {
                        elementIds.Add(indexSource());
                    }

                    triangles++;

                    if (twoSided)
                    {
                        indices.Add((int)triangle.get_Index(0) + vertices.Count);
                        indices.Add((int)triangle.get_Index(2) + vertices.Count);
                        indices.Add((int)triangle.get_Index(1) + vertices.Count);

                        if (IndexSource != null)
                        {
                            elementIds.Add(indexSource());
                        }

                        triangles++;
                    }
                }

                // Every mesh vertex is copied, including any that no triangle uses, after it is
                // transformed and its units converted.
                foreach (XYZ vertex in mesh.Vertices)
                {
                    vertices.Add(UnitConversion.FeetToMeters(transform.OfPoint(vertex)));
                }
            }
        }

        return triangles;
    }

    /// <summary>
    /// True only when the object's style category is hidden in activeView and that category allows
    /// visibility control there. An object with no style, an invalid style id, a non-style element
    /// or a style without a category counts as visible. Any exception during the check makes the
    /// object count as hidden, so callers skip it.
    /// </summary>
    public bool IsGraphicsStyleHidden(Document document, GeometryObject geometryObject)
    {
        ElementId styleId = geometryObject?.GraphicsStyleId;

        if (styleId != null)
        {
            if (styleId == ElementId.InvalidElementId)
            {
                return false;
            }

            try
            {
                GraphicsStyle style = document.GetElement(styleId) as GraphicsStyle;

                if (style == null)
                {
                    return false;
                }

                Autodesk.Revit.DB.Category category = style.GraphicsStyleCategory;

                if (category == null || style.GraphicsStyleCategory.Id == ElementId.InvalidElementId)
                {
                    return false;
                }

                // The non-short-circuit & evaluates both calls before combining their results.
                return category.get_AllowsVisibilityControl(activeView) & activeView.GetCategoryHidden(style.GraphicsStyleCategory.Id);
            }
            catch (Autodesk.Revit.Exceptions.ArgumentException)
            {
                return true;
            }
            catch (Exception)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Triangulates each face of a solid into batches chosen by material, override and curvedness,
    /// and returns the triangles added. A face's own material is used unless it has none or
    /// materialOverridden is set; in either case the passed material applies. A failing face is
    /// skipped without stopping the others, and Progress hears about the solid only if at least one
    /// triangle was produced.
    /// </summary>
    private int AddSolid(Document document, Solid solid, int elementId, Func<int> indexSource, List<MeshBatch> batches, Transform transform, Autodesk.Revit.DB.Category category, Material material, bool materialOverridden, ColorOverride colorOverride, float levelOfDetail)
    {
        int triangles = 0;

        try
        {
            // A hidden solid returns zero and is not registered with Progress.
            if (IsGraphicsStyleHidden(document, solid))
            {
                return triangles;
            }

            foreach (Face face in solid.Faces)
            {
                try
                {
                    Material faceMaterial = RevitElementHelper.GetFaceMaterial(document, face);
                    Material usedMaterial = faceMaterial == null || materialOverridden ? material : faceMaterial;
                    bool curved = IsCurvedFace(face);
                    Mesh mesh = face.Triangulate(levelOfDetail);

                    if (mesh != null)
                    {
                        MeshBatch batch = GetOrCreateBatch(batches, usedMaterial, colorOverride, curved);

                        // Face.IsTwoSided decides whether back faces are generated. The curved
                        // flag only affects which batch is chosen.
                        triangles += AddMeshTriangles(mesh, indexSource, batch.Vertices, batch.Indices, batch.ElementIds, transform, face.IsTwoSided);
                    }
                }
                catch (Exception)
                {
                }
            }
        }
        catch (Exception)
        {
        }

        if (triangles > 0)
        {
            Progress?.RegisterSolid(elementId, solid, transform);
        }

        return triangles;
    }

    /// <summary>
    /// Walks a geometry element recursively and returns the triangles added. The fallback material
    /// is the geometry's own material, then the passed material, then the category's material. For
    /// each visible object whose style is not hidden, the material comes from the mesh, then the
    /// style category, then the fallback. Instances recurse, solids and meshes are triangulated,
    /// curves are ignored, and any other object invalidates the element in Progress.
    /// </summary>
    private int AddGeometryElement(Document document, GeometryElement geometry, int elementId, Func<int> indexSource, List<MeshBatch> batches, Transform transform, Autodesk.Revit.DB.Category category, Material material, bool materialOverridden, ColorOverride colorOverride, List<MeshChunk> chunks, int depth)
    {
        if (geometry == null)
        {
            return 0;
        }

        int triangles = 0;
        Material fallbackMaterial = geometry.MaterialElement;

        if (fallbackMaterial == null)
        {
            fallbackMaterial = material;
        }

        if (fallbackMaterial == null && category != null)
        {
            fallbackMaterial = category.Material;
        }

        foreach (GeometryObject geometryObject in geometry)
        {
            if (IsGraphicsStyleHidden(document, geometryObject))
            {
                continue;
            }

            // An id that is not a graphics style gives null here, which skips the style-category
            // step below.
            GraphicsStyle style = document.GetElement(geometryObject.GraphicsStyleId) as GraphicsStyle;
            Material objectMaterial = null;

            Autodesk.Revit.DB.Category objectCategory = null;

            Mesh objectMesh = geometryObject as Mesh;

            if (objectMesh != null)
            {
                objectMaterial = RevitElementHelper.GetMeshMaterial(document, objectMesh);
            }

            if (objectMaterial == null)
            {
                if (style?.GraphicsStyleCategory != null)
                {
                    objectCategory = style.GraphicsStyleCategory;

                    if (objectCategory.Material != null)
                    {
                        objectMaterial = objectCategory.Material;
                    }
                }
            }

            if (objectMaterial == null)
            {
                objectMaterial = fallbackMaterial;
            }

            if (objectCategory == null)
            {
                objectCategory = category;
            }

            if (geometryObject.Visibility == Visibility.Visible)
            {
                if (geometryObject is GeometryInstance)
                {
                    GeometryInstance instance = geometryObject as GeometryInstance;
                    Transform scaledTransform = Transform.Identity;
                    Transform childTransform = transform;

                    // When the current transform's scale is under 20, instance geometry is first
                    // fetched scaled by 0.04 while the child transform is scaled by 25, so their
                    // product keeps the original size. Starting from scale 1, the child transform
                    // then has scale 25, so nested instances below it skip this step.
                    if (transform.Scale < 20.0)
                    {
                        scaledTransform = scaledTransform.ScaleBasis(0.04);
                        childTransform = childTransform.ScaleBasis(25.0);
                    }

                    try
                    {
                        GeometryElement instanceGeometry = instance.GetInstanceGeometry(scaledTransform);

                        if (instanceGeometry != null)
                        {
                            BoundingBoxXYZ scaledBox = instanceGeometry.GetBoundingBox();
                            double scaledSize = (scaledBox.Max - scaledBox.Min).GetLength();

                            // If the scaled box diagonal lies between 0.03 and 10,000,000 and ten
                            // times it still exceeds the unscaled diagonal, the unscaled geometry
                            // is used and the child transform is scaled by 0.04, which cancels the
                            // factor of 25. With proportional scaling the scaled diagonal is 0.04
                            // of the plain one, so ten times it is only 0.4; the swap happens only
                            // when the scaled fetch shrank the geometry by less than a factor of
                            // ten.
                            if (scaledSize > 0.03 && scaledSize < 10000000.0)
                            {
                                GeometryElement plainGeometry = instance.GetInstanceGeometry(Transform.Identity);

                                if (plainGeometry != null)
                                {
                                    BoundingBoxXYZ plainBox = plainGeometry.GetBoundingBox();
                                    double plainSize = (plainBox.Max - plainBox.Min).GetLength();

                                    if (scaledSize * 10.0 > plainSize)
                                    {
                                        instanceGeometry = plainGeometry;
                                        childTransform = childTransform.ScaleBasis(0.04);
                                    }
                                }
                            }
                        }

                        // Child triangles inherit the resolved category and material. An internal
                        // Revit exception while fetching instance geometry drops that instance,
                        // and the loop continues with the next object.
                        int childTriangles = AddGeometryElement(document, instanceGeometry, elementId, indexSource, batches, childTransform, objectCategory, objectMaterial, materialOverridden, colorOverride, chunks, depth + 1);
                        triangles += childTriangles;
                    }
                    catch (Autodesk.Revit.Exceptions.InternalException)
                    {
                    }
                }
                else if (geometryObject is Solid)
                {
                    // Solids under a transform with scale above 10, such as the 25-scaled child
                    // transform of a rescaled instance, are triangulated at detail 0.4 instead of
                    // 0.3.
                    if (transform.Scale > 10.0)
                    {
                        int solidTriangles = AddSolid(document, geometryObject as Solid, elementId, indexSource, batches, transform, objectCategory, objectMaterial, materialOverridden, colorOverride, 0.4f);
                        triangles += solidTriangles;
                    }
                    else
                    {
                        int solidTriangles = AddSolid(document, geometryObject as Solid, elementId, indexSource, batches, transform, objectCategory, objectMaterial, materialOverridden, colorOverride, 0.3f);
                        triangles += solidTriangles;
                    }
                }
                else if (geometryObject is Mesh)
                {
                    // A mesh marks its element as invalid in Progress before it is added.
                    Progress?.Invalidate(elementId);

                    if (objectMaterial == null)
                    {
                        try
                        {
                            // When no material was found, a non-public InternalMaterial property
                            // is read through reflection if the runtime type has one. Any failure
                            // leaves the material null.
                            PropertyInfo materialProperty = geometryObject.GetType().GetProperty("InternalMaterial", BindingFlags.Instance | BindingFlags.NonPublic);

                            if (materialProperty != null)
                            {
                                objectMaterial = materialProperty.GetValue(geometryObject, null) as Material;
                            }
                        }
                        catch (Exception)
                        {
                        }
                    }

                    MeshBatch batch = GetOrCreateBatch(batches, objectMaterial, colorOverride, false);
                    // Standalone meshes always request back faces, subject to the global setting
                    // in AddMeshTriangles, and never go into curved-face batches.
                    int meshTriangles = AddMeshTriangles(geometryObject as Mesh, indexSource, batch.Vertices, batch.Indices, batch.ElementIds, transform, true);
                    triangles += meshTriangles;
                }
                else if (!(geometryObject is Curve))
                {
                    // Curves add nothing and leave Progress alone. Every other object that is not
                    // an instance, solid or mesh invalidates the element.
                    Progress?.Invalidate(elementId);
                }
            }
        }

        return triangles;
    }

    /// <summary>
    /// Appends an Element node with a Location attribute for point-located elements. Each parameter
    /// becomes a Parameter child holding its name, its string value (empty when it has none) and
    /// its display string. MaterialId is always -1.
    /// </summary>
    private void WriteElementParameters(XElement parent, Element element)
    {
        XElement elementNode = new XElement("Element");
        parent.Add(elementNode);
        LocationPoint location = element.Location as LocationPoint;

        if (location != null)
        {
            elementNode.SetAttributeValue("Location", UnitConversion.FormatXYZInMeters(location.Point));
        }

        foreach (Parameter parameter in element.Parameters)
        {
            string value = parameter.AsString() != null ? parameter.AsString() : string.Empty;
            string valueString = parameter.AsValueString();
            string name = parameter.Definition.Name;
            XElement parameterNode = new XElement("Parameter");
            parameterNode.SetAttributeValue("Name", name);
            parameterNode.SetAttributeValue("Value", value);
            parameterNode.SetAttributeValue("ValueString", valueString);
            elementNode.Add(parameterNode);
        }

        elementNode.SetAttributeValue("MaterialId", -1);
    }

    /// <summary>
    /// Returns the first batch that matches and still has fewer than 25,000,000 indices and
    /// 12,500,000 vertices; otherwise it creates and appends a new batch. A match needs an equal
    /// appearance, derived from material and override, and an equal two-sided flag, plus equal
    /// shininess and smoothness when a material is given. A full batch is never reused, so large
    /// geometry with one appearance spreads over several batches.
    /// </summary>
    private static MeshBatch GetOrCreateBatch(List<MeshBatch> batches, Material material, ColorOverride colorOverride, bool isTwoSided)
    {
        MaterialAppearance appearance = RevitElementHelper.ToColorValue(material, colorOverride);

        foreach (MeshBatch batch in batches)
        {
            bool matches = (appearance == batch.Appearance);

            if (material != null)
            {
                matches &= (material.Shininess == batch.Shininess && material.Smoothness == batch.Smoothness);
            }

            matches &= isTwoSided == batch.IsTwoSided;
            matches &= (batch.Indices.Count < 25000000 && batch.Vertices.Count < 12500000);

            if (matches)
            {
                return batch;
            }
        }

        MeshBatch created = new MeshBatch
        {
            Appearance = appearance,
            IsTwoSided = isTwoSided
        };

        if (material != null)
        {
            created.Smoothness = material.Smoothness;
            created.Shininess = material.Shininess;
            // Without a material these stay at their defaults and MaterialName stays null. Later
            // materials with matching appearance, shininess and smoothness share the first
            // material's name.
            created.MaterialName = material.Name;
        }

        batches.Add(created);
        return created;
    }

    /// <summary>
    /// Returns the first chunk with fewer than 12,500,000 vertices, or creates and appends a new
    /// chunk when every chunk is full or the list is empty.
    /// </summary>
    private static MeshChunk GetOrCreateChunk(List<MeshChunk> chunks)
    {
        foreach (MeshChunk chunk in chunks)
        {
            if (chunk.Vertices.Count >= 12500000)
            {
                continue;
            }

            return chunk;
        }

        MeshChunk created = new MeshChunk();
        chunks.Add(created);
        return created;
    }

    /// <summary>
    /// Writes a chunk as a Geometry node whose Mesh holds per-vertex colours packed by ComputeHash
    /// as delta-typed 32-bit values, element ids when IndexSource is set, and float positions
    /// written Y, Z, X. Always returns true.
    /// </summary>
    private bool WriteChunk(MeshChunk chunk, XElement parent, BufferSet buffers)
    {
        XElement geometry = new XElement("Geometry");
        parent.Add(geometry);
        geometry.SetAttributeValue("InstanceAddress", chunk.Id);
        XElement mesh = new XElement("Mesh");
        geometry.Add(mesh);
        XElement vertexInput = new XElement("VertexInput");
        mesh.Add(vertexInput);

        List<int> colors = chunk.Appearances.Select(ComputeHash).ToList();

        WriteIndices(vertexInput, buffers, false, colors, false, true);

        if (IndexSource != null)
        {
            XElement normalInput = new XElement("NormalInput");
            mesh.Add(normalInput);
            WriteIndices(normalInput, buffers, false, chunk.ElementIds, false, false);
        }

        XElement positionInput = new XElement("PositionInput");
        mesh.Add(positionInput);
        // Each vertex takes twelve bytes: three four-byte floats.
        int bufferIndex = buffers.ReserveSpace(chunk.Vertices.Count * 12, BufferKind.None);
        WriteBufferLocation(positionInput, buffers, chunk.Vertices.Count, "Float", bufferIndex);

        foreach (XYZ vertex in chunk.Vertices)
        {
            buffers.GetStream(bufferIndex).Writer.Write((float)vertex.Y);
            buffers.GetStream(bufferIndex).Writer.Write((float)vertex.Z);
            buffers.GetStream(bufferIndex).Writer.Write((float)vertex.X);
        }

        return true;
    }

    /// <summary>
    /// Packs the low byte of red, green, blue and transparency into one int in the platform's byte
    /// order. On a little-endian machine (255,128,0,0) gives 0x000080FF, which is 33023.
    /// </summary>
    private static int ComputeHash(MaterialAppearance appearance)
    {
        byte[] bytes = new byte[4];
        bytes[0] = (byte)appearance.Red;
        bytes[1] = (byte)appearance.Green;
        bytes[2] = (byte)appearance.Blue;
        bytes[3] = (byte)appearance.Transparency;
        return BitConverter.ToInt32(bytes, 0);
    }

    /// <summary>
    /// Adds a Geometry node for a batch. Unless the appearance is unset, it carries a material node
    /// with colour attributes, followed by an IndexedTrianglesSet whose positions, indices and
    /// optional element ids go into buffers, with their locations recorded as attributes. Always
    /// returns true.
    /// </summary>
    private bool WriteBatch(MeshBatch batch, XElement parent, BufferSet buffers)
    {
        XElement geometry = new XElement("Geometry");
        parent.Add(geometry);
        geometry.SetAttributeValue("InstanceAddress", batch.Id);

        if (batch.Appearance != MaterialAppearance.Unset)
        {
            XElement materialNode = new XElement("ColladaMaterial");
            geometry.Add(materialNode);
            // The key is the material name. For batches without a material it is the appearance
            // text, so red 255, green 0, blue 0 and transparency 0 give "RFFG00B00A00".
            string materialKey = batch.MaterialName ?? batch.Appearance.ToString();
            materialNode.SetAttributeValue("InstanceAddress", materialKey);
            XElement colors = new XElement("Colors");
            materialNode.Add(colors);
            int shininess = batch.Shininess;
            int smoothness = batch.Smoothness;
            int ambientRed = 204;
            int ambientGreen = 204;
            int ambientBlue = 204;
            string error = null;  // Holds the exception message if thrown

            try
            {
                // Ambient is 80 percent and diffuse 30 percent of the appearance colour, truncated
                // by integer division, so red 200 gives ambient 160 and diffuse 60. The preset 204
                // and 76 values remain only if a computation throws.
                ambientRed = batch.Appearance.Red * 8 / 10;
                ambientGreen = batch.Appearance.Green * 8 / 10;
                ambientBlue = batch.Appearance.Blue * 8 / 10;
            }
            catch (Exception ex)
            {
                error = ex.Message;
            }
            int diffuseRed = 76;
            int diffuseGreen = 76;
            int diffuseBlue = 76;

            try
            {
                diffuseRed = batch.Appearance.Red * 3 / 10;
                diffuseGreen = batch.Appearance.Green * 3 / 10;
                diffuseBlue = batch.Appearance.Blue * 3 / 10;
            }
            catch (Exception ex)
            {
                error = ex.Message;
            }

            // A failure is logged once per material key, because the key joins the reported set
            // after its first report.
            if (error != null)
            {
                if (!GetReportedMaterials().Contains(materialKey))
                {
                    SetWarningLog(GetWarningLog() + string.Format("{0}: {1}\n", materialKey, error));
                }

                GetReportedMaterials().Add(materialKey);
            }

            colors.SetAttributeValue("Diffuse", diffuseRed + " " + diffuseGreen + " " + diffuseBlue);
            colors.SetAttributeValue("Ambient", ambientRed + " " + ambientGreen + " " + ambientBlue);
            // Specular repeats shininess in all three channels, and the Shininess attribute
            // carries the smoothness value.
            colors.SetAttributeValue("Specular", shininess + " " + shininess + " " + shininess);
            colors.SetAttributeValue("Shininess", smoothness);
            // Transparency is a percentage scaled to a fraction, so 50 becomes 0.5, formatted with
            // the fixed culture.
            float transparency = batch.Appearance.Transparency * 0.01f;
            colors.SetAttributeValue("Transparency", transparency.ToString(NumberFormat));
            bool isTransparent = batch.Appearance.Transparency > 0;
            // Double is "True" for any transparent batch, since bool.ToString gives capitalised
            // text.
            colors.SetAttributeValue("Double", isTransparent.ToString());
        }

        XElement triangles = new XElement("IndexedTrianglesSet");

        // Batches flagged two-sided, which come from curved faces, are marked not to receive
        // shadows.
        if (batch.IsTwoSided)
        {
            triangles.SetAttributeValue("ReceiveShadow", "false");
        }

        geometry.Add(triangles);
        XElement positionInput = new XElement("PositionInput");
        triangles.Add(positionInput);
        // Space is reserved first so that the chosen stream, possibly a fresh one, receives this
        // data. WriteBufferLocation records the offset before the floats are written.
        int bufferIndex = buffers.ReserveSpace(batch.Vertices.Count * 12, BufferKind.None);
        WriteBufferLocation(positionInput, buffers, batch.Vertices.Count, "Float", bufferIndex);

        // Coordinates are written in the order Y, Z, X.
        if (!mirrorZ)
        {
            foreach (XYZ vertex in batch.Vertices)
            {
                buffers.GetStream(bufferIndex).Writer.Write((float)vertex.Y);
                buffers.GetStream(bufferIndex).Writer.Write((float)vertex.Z);
                buffers.GetStream(bufferIndex).Writer.Write((float)vertex.X);
            }
        }
        else
        {
            // Mirroring negates the second written coordinate. Because that reverses orientation,
            // the second and third index of each triangle are swapped so triangles keep their
            // facing: 4, 5, 6 becomes 4, 6, 5.
            foreach (XYZ vertex in batch.Vertices)
            {
                buffers.GetStream(bufferIndex).Writer.Write((float)vertex.Y);
                buffers.GetStream(bufferIndex).Writer.Write(-(float)vertex.Z);
                buffers.GetStream(bufferIndex).Writer.Write((float)vertex.X);
            }

            for (int i = 0; i < batch.Indices.Count - 2; i += 3)
            {
                int second = batch.Indices[i + 1];
                int third = batch.Indices[i + 2];
                batch.Indices[i + 2] = second;
                batch.Indices[i + 1] = third;
            }
        }

        XElement indices = new XElement("Indices");
        triangles.Add(indices);
        // 16-bit indices are used when the batch has fewer than 32,768 vertices, so every index
        // fits in a signed short.
        WriteIndices(indices, buffers, batch.Vertices.Count < 32768, batch.Indices, false, false);

        if (IndexSource != null)
        {
            XElement normalIndices = new XElement("NormalIndices");
            triangles.Add(normalIndices);

            // Element ids use 16 bits only when the list is non-empty and its largest value is
            // below 32,768.
            WriteIndices(normalIndices, buffers, batch.ElementIds.Any() && batch.ElementIds.Max() < 32768, batch.ElementIds, false, false);
        }

        return true;
    }

    /// <summary>
    /// Writes the Location, Count and DataType attributes for data about to be written to a stream.
    /// Location is the stream's current byte offset, prefixed by the stream index for any stream
    /// other than the first, as in "2:4096". Once a MemoryStream is past 700,000,000 bytes, its
    /// capacity is grown ahead of time to 110 percent of the needed length at 12 bytes per item,
    /// capped just under 2 GiB.
    /// </summary>
    private static void WriteBufferLocation(XElement element, BufferSet buffers, int count, string dataType, int bufferIndex)
    {
        long position = buffers.GetStream(bufferIndex).GetPosition();

        if (position > 700000000L && buffers.GetStream(bufferIndex).Writer.BaseStream is MemoryStream)
        {
            MemoryStream stream = buffers.GetStream(bufferIndex).Writer.BaseStream as MemoryStream;

            if (stream.Length + 12 * count > stream.Capacity)
            {
                // Example: a length of 800,000,000 plus 1,000,000 items needs 812,000,000 bytes,
                // and a smaller capacity is raised to 893,200,000.
                int capacity = Math.Max(stream.Capacity, (int)Math.Min(2147483591L, (stream.Length + 12 * count) * 11L / 10L));
                stream.Capacity = capacity;
            }
        }

        if (bufferIndex > 0)
        {
            element.SetAttributeValue("Location", bufferIndex + ":" + position);
        }
        else
        {
            element.SetAttributeValue("Location", position);
        }

        element.SetAttributeValue("Count", count);
        element.SetAttributeValue("DataType", dataType);
    }

    /// <summary>
    /// Reserves space in a stream of the matching integer kind, records its location and writes the
    /// values as 16- or 32-bit integers. DataType combines the mode and the width, as in
    /// "UInt32Absolute16". Delta values are written unsigned and absolute ones signed. With
    /// skipFourth every fourth value is dropped, so 8 values yield 6.
    /// </summary>
    private static void WriteIndices(XElement element, BufferSet buffers, bool shortValues, List<int> values, bool skipFourth, bool delta)
    {
        string dataType = "UInt32" + (delta ? "Delta" : "Absolute") + (shortValues ? "16" : "32");
        int count = skipFourth ? values.Count / 4 * 3 : values.Count;
        int bufferIndex = buffers.ReserveSpace(count * (shortValues ? 2 : 4), shortValues ? BufferKind.Int16 : BufferKind.Int32);
        WriteBufferLocation(element, buffers, count, dataType, bufferIndex);

        for (int i = 0; i < values.Count; i++)
        {
            if (skipFourth && (i & 3) == 3)
            {
                continue;
            }

            if (delta)
            {
                if (shortValues)
                {
                    buffers.GetStream(bufferIndex).Writer.Write((ushort)values[i]);
                }
                else
                {
                    buffers.GetStream(bufferIndex).Writer.Write((uint)values[i]);
                }
            }
            else if (shortValues)
            {
                buffers.GetStream(bufferIndex).Writer.Write((short)values[i]);
            }
            else
            {
                buffers.GetStream(bufferIndex).Writer.Write(values[i]);
            }
        }
    }

    /// <summary>
    /// Adds, in stream order, one DataBlock node per stream named Buffer_ plus a four-digit index,
    /// matching the part names WriteArchive uses. Streams of 16-bit kinds and of the 32-bit kind
    /// are delta-encoded in place inside their MemoryStream buffer, and other kinds are left as
    /// written. Each writer is flushed first so the buffer holds every written byte.
    /// </summary>
    private static void WriteDataBlocks(XElement parent, BufferSet buffers)
    {
        for (int index = 0; index < buffers.Streams.Count; index++)
        {
            XElement block = new XElement("DataBlock");
            block.SetAttributeValue("Index", "Buffer_" + index.ToString("D4"));
            buffers.GetStream(index).Writer.Flush();

            if (buffers.GetStream(index).Kind == BufferKind.Int16 || buffers.GetStream(index).Kind == BufferKind.Int16Interleaved)
            {
                int count = buffers.GetStream(index).GetLength() / 2;
                // The view stores the byte array reference and reads it back through the short or
                // int field at the same offset, so the loops below change the stream's bytes
                // without copying.
                ByteShortIntView view = new ByteShortIntView
                {
                    Bytes = ((MemoryStream)buffers.GetStream(index).Writer.BaseStream).GetBuffer()
                };
                short[] values = view.Shorts;

                // Interleaved streams are regrouped into four planes: a0 b0 c0 d0 a1 b1 c1 d1
                // becomes a0 a1 b0 b1 c0 c1 d0 d1. The copy is needed because the regrouping
                // overwrites values that are still to be read.
                if (buffers.GetStream(index).Kind == BufferKind.Int16Interleaved)
                {
                    block.SetAttributeValue("Alternate", "true");
                    short[] copy = new short[count];
                    Buffer.BlockCopy(values, 0, copy, 0, count * 2);

                    for (int i = 0; i < count; i += 4)
                    {
                        values[i / 4 + 0] = copy[i];
                        values[i / 4 + count / 4 * 2] = copy[i + 2];
                        values[i / 4 + count / 4] = copy[i + 1];
                        values[i / 4 + count / 4 * 3] = copy[i + 3];
                    }
                }

                block.SetAttributeValue("Delta16", "true");

                // Running backwards makes each step subtract the original previous value, so 5, 7,
                // 10 becomes 5, 2, 3. The first value stays absolute.
                for (int i = count - 1; i > 0; i--)
                {
                    values[i] -= values[i - 1];
                }
            }
            else if (buffers.GetStream(index).Kind == BufferKind.Int32)
            {
                int count = buffers.GetStream(index).GetLength() / 4;
                ByteShortIntView view = new ByteShortIntView();
                view.Bytes = ((MemoryStream)buffers.GetStream(index).Writer.BaseStream).GetBuffer();
                int[] values = view.Ints;
                block.SetAttributeValue("Delta", "true");

                for (int i = count - 1; i > 0; i--)
                {
                    values[i] -= values[i - 1];
                }
            }

            parent.Add(block);
        }
    }

    /// <summary>
    /// Flushes each writer and passes the underlying MemoryStreams, in stream order, to the array
    /// overload.
    /// </summary>
    public static void WriteArchive(BufferSet buffers, MemoryStream xmlStream, string path)
    {
        foreach (BufferStream stream in buffers.Streams)
        {
            stream.Writer.Flush();
        }

        List<BufferStream> streams = buffers.Streams;

        WriteArchive(streams.Select(stream => (MemoryStream)stream.Writer.BaseStream).ToArray(), xmlStream, path);
    }

    /// <summary>
    /// Creates or overwrites a zip package at path, with the XML at /Model/Geometry_0001.xml and
    /// each buffer at /Model/Buffer_ plus its four-digit index. Every stream is rewound before
    /// copying. Any failure is rethrown as a new exception whose message lists the XML length, each
    /// buffer length and at most the last 350 characters of the original stack trace.
    /// </summary>
    public static void WriteArchive(MemoryStream[] buffers, MemoryStream xmlStream, string path)
    {
        xmlStream.Seek(0L, SeekOrigin.Begin);

        try
        {
            ZipPackage package = (ZipPackage)Package.Open(path, FileMode.Create);
            PackagePart xmlPart = package.CreatePart(new Uri("/Model/Geometry_0001.xml", UriKind.Relative), "application/xml", CompressionOption.Normal);
            Stream xmlPartStream = xmlPart.GetStream();
            ZipPackageWriter.CopyStream(xmlStream, xmlPartStream);
            int index = 0;

            while (index < buffers.Length)
            {
                buffers[index].Seek(0L, SeekOrigin.Begin);
                PackagePart bufferPart = package.CreatePart(new Uri("/Model/Buffer_" + index.ToString("D4"), UriKind.Relative), "application/octet-stream", CompressionOption.Normal);
                ZipPackageWriter.CopyStream(buffers[index], bufferPart.GetStream());
                index++;
            }

            package.Close();
        }
        catch (Exception ex)
        {
            string lengths = string.Empty;

            for (int i = 0; i < buffers.Length; i++)
            {
                lengths = lengths + " " + buffers[i].Length;
            }

            throw new Exception(xmlStream.Length + lengths + " " + ex.StackTrace.Substring(Math.Max(ex.StackTrace.Length - 350, 0)));
        }
    }

    /// <summary>
    /// Used by the welding dictionary in ExportElements. Equality is Revit's tolerance-based
    /// IsAlmostEqualTo, and the hash combines the three coordinate hashes by XOR.
    /// </summary>
    public sealed class PointComparer : EqualityComparer<XYZ>
    {
        public override int GetHashCode(XYZ point)
        {
            return point.X.GetHashCode() ^ point.Y.GetHashCode() ^ point.Z.GetHashCode();
        }

        public override bool Equals(XYZ first, XYZ second)
        {
            return first.IsAlmostEqualTo(second);
        }
    }

    /// <summary>
    /// One binary output stream, whose Kind decides how WriteDataBlocks post-processes it. Position
    /// and length are returned as int.
    /// </summary>
    public sealed class BufferStream
    {
        public BinaryWriter Writer;

        public BufferKind Kind;

        public int GetPosition()
        {
            return (int)Writer.BaseStream.Position;
        }

        public int GetLength()
        {
            return (int)Writer.BaseStream.Length;
        }

        /// <summary>
        /// BufferSet.Dispose calls this for every stream.
        /// </summary>
        public void CloseStream()
        {
            Writer.Close();
            Writer.Dispose();
        }
    }

    /// <summary>
    /// Collects tessellated geometry from a Revit custom export into MeshBatch lists. Start pushes
    /// an identity transform, and instance and link nodes push combined transforms that their end
    /// callbacks pop. Element nodes keep a stack, so each facet records the innermost element id,
    /// and OnMaterial sets the material for the polymeshes that follow. Start must come before
    /// OnPolymesh, which reads the top transform.
    /// </summary>
    private sealed class GeometryExportContext : IExportContext
    {
        private MeshBatch currentBatch;

        private ElementId currentMaterialId;

        public List<MeshBatch> Batches = new List<MeshBatch>();

        private Document document;

        /// <summary>
        /// Integer value of the material whose batch is current; it starts at 0.
        /// </summary>
        private int lastMaterialId;

        private Stack<ElementId> elementStack = new Stack<ElementId>();

        private Stack<Transform> transformStack = new Stack<Transform>();

        public GeometryExportContext(Document document)
        {
            this.document = document;
        }

        private ElementId GetCurrentElementId()
        {
            if (elementStack.Count <= 0)
            {
                return ElementId.InvalidElementId;
            }

            return elementStack.Peek();
        }

        public void OnPolymesh(PolymeshTopology polymesh)
        {
            // A batch is looked up only when the material changes, and the no-material batch is
            // used when none has been chosen yet.
            if (lastMaterialId != currentMaterialId.IntegerValue)
            {
                Material material = (Material)document.GetElement(currentMaterialId);
                currentBatch = GetOrCreateBatch(Batches, material, null, false);
                lastMaterialId = currentMaterialId.IntegerValue;
            }

            if (currentBatch == null)
            {
                currentBatch = GetOrCreateBatch(Batches, null, null, false);
            }

            // Facet indices are offset by the vertex count taken before this polymesh's points are
            // appended. With 100 vertices already in the batch, facet (0,1,2) is stored as 100,
            // 101, 102.
            int firstVertex = currentBatch.Vertices.Count;
            Transform transform = transformStack.Peek();

            for (int i = 0; i < polymesh.NumberOfPoints; i++)
            {
                XYZ point = transform.OfPoint(polymesh.GetPoint(i));
                currentBatch.Vertices.Add(UnitConversion.FeetToMeters(point));
            }

            for (int i = 0; i < polymesh.NumberOfFacets; i++)
            {
                PolymeshFacet facet = polymesh.GetFacet(i);
                currentBatch.Indices.Add(facet.V1 + firstVertex);
                currentBatch.Indices.Add(facet.V2 + firstVertex);
                currentBatch.Indices.Add(facet.V3 + firstVertex);
                // One element id is recorded per facet, in step with each index triple.
                currentBatch.ElementIds.Add(GetCurrentElementId().IntegerValue);
            }
        }

        public void OnMaterial(MaterialNode node)
        {
            currentMaterialId = node.MaterialId;
        }

        public bool Start()
        {
            transformStack.Clear();
            transformStack.Push(Transform.Identity);
            elementStack.Clear();
            return true;
        }

        public void Finish()
        {
        }

        public bool IsCanceled()
        {
            return false;
        }

        public void OnRPC(RPCNode node)
        {
        }

        public RenderNodeAction OnViewBegin(ViewNode node)
        {
            // Requests level of detail 2 for every polymesh produced in this view.
            node.LevelOfDetail = 2;
            return RenderNodeAction.Proceed;
        }

        public void OnViewEnd(ElementId elementId)
        {
        }

        public RenderNodeAction OnElementBegin(ElementId elementId)
        {
            elementStack.Push(elementId);
            return RenderNodeAction.Proceed;
        }

        public void OnElementEnd(ElementId elementId)
        {
            elementStack.Pop();
        }

        public RenderNodeAction OnFaceBegin(FaceNode node)
        {
            return RenderNodeAction.Proceed;
        }

        public void OnFaceEnd(FaceNode node)
        {
        }

        public RenderNodeAction OnInstanceBegin(InstanceNode node)
        {
            // Each instance transform is composed with its parent's, so points end up in model
            // coordinates. Link nodes below do the same.
            Transform parent = transformStack.Peek();
            transformStack.Push(parent.Multiply(node.GetTransform()));
            return RenderNodeAction.Proceed;
        }

        public void OnInstanceEnd(InstanceNode node)
        {
            transformStack.Pop();
        }

        public RenderNodeAction OnLinkBegin(LinkNode node)
        {
            Transform parent = transformStack.Peek();
            transformStack.Push(parent.Multiply(node.GetTransform()));
            return RenderNodeAction.Proceed;
        }

        public void OnLinkEnd(LinkNode node)
        {
            transformStack.Pop();
        }

        public void OnLight(LightNode node)
        {
        }
    }

    /// <summary>
    /// Owns the binary streams. ReserveSpace picks the newest stream of the requested kind, then
    /// the newest untyped one, then the last. Data that would push a stream past 700,000,000 bytes
    /// goes into a new stream with that stream's kind. Dispose closes every stream and empties the
    /// list.
    /// </summary>
    [DefaultMember("Item")]
    public sealed class BufferSet : IDisposable
    {
        public List<BufferStream> Streams = new List<BufferStream>();

        /// <summary>
        /// With split set there are three streams, for 16-bit, 32-bit and interleaved 16-bit data.
        /// Otherwise there is one stream with the default kind.
        /// </summary>
        public BufferSet(bool split)
        {
            if (split)
            {
                Streams.Add(new BufferStream
                {
                    Kind = BufferKind.Int16,
                    Writer = new BinaryWriter(new MemoryStream())
                });

                Streams.Add(new BufferStream
                {
                    Kind = BufferKind.Int32,
                    Writer = new BinaryWriter(new MemoryStream())
                });

                Streams.Add(new BufferStream
                {
                    Kind = BufferKind.Int16Interleaved,
                    Writer = new BinaryWriter(new MemoryStream())
                });
            }
            else
            {
                Streams.Add(new BufferStream
                {
                    Writer = new BinaryWriter(new MemoryStream())
                });
            }
        }

        public BufferStream GetStream(int index)
        {
            return Streams[index];
        }

        public void Dispose()
        {
            foreach (BufferStream stream in Streams)
            {
                stream.CloseStream();
            }

            Streams.Clear();
        }

        /// <summary>
        /// Searching from the end returns the most recently added stream of a kind, which is where
        /// overflow streams are appended. For [Int16, Int32, Int16Interleaved, Int16] and kind
        /// Int16 it returns 3.
        /// </summary>
        public int FindStreamIndex(BufferKind kind)
        {
            for (int i = Streams.Count - 1; i >= 0; i--)
            {
                if (Streams[i].Kind == kind)
                {
                    return i;
                }
            }

            for (int i = Streams.Count - 1; i >= 0; i--)
            {
                if (Streams[i].Kind == BufferKind.None)
                {
                    return i;
                }
            }

            return Streams.Count - 1;
        }

        /// <summary>
        /// Nothing is written here; the caller writes size bytes to the returned stream. A stream
        /// holding 699,000,000 bytes that is asked for 2,000,000 more would pass the cap, so a new
        /// stream is added and its index returned.
        /// </summary>
        public int ReserveSpace(int size, BufferKind kind)
        {
            int index = FindStreamIndex(kind);

            if (Streams[index].GetLength() + size > 700000000)
            {
                Streams.Add(new BufferStream
                {
                    Writer = new BinaryWriter(new MemoryStream()),
                    Kind = Streams[index].Kind
                });

                return Streams.Count - 1;
            }

            return index;
        }
    }

    /// <summary>
    /// Triangles that share one appearance. Indices holds triples into Vertices, and ElementIds,
    /// when recorded, holds one entry per triple. Id stays empty until ExportElements names the
    /// batch.
    /// </summary>
    private sealed class MeshBatch
    {
        public string Id = string.Empty;

        public List<XYZ> Vertices = new List<XYZ>();

        public List<int> Indices = new List<int>();

        public List<int> ElementIds = new List<int>();

        public string MaterialName;

        public int Shininess;

        public int Smoothness;

        /// <summary>
        /// Unset means no colour, so WriteBatch writes no material node and no transparent area is
        /// counted.
        /// </summary>
        public MaterialAppearance Appearance;

        /// <summary>
        /// Set from the curved-face flag in AddSolid. WriteBatch turns it into ReceiveShadow false.
        /// </summary>
        public bool IsTwoSided;
    }

    /// <summary>
    /// Geometry with one appearance per vertex, written by WriteChunk once GetOrCreateChunk has
    /// chosen it.
    /// </summary>
    private sealed class MeshChunk
    {
        public string Id = string.Empty;

        public List<MaterialAppearance> Appearances = new List<MaterialAppearance>();

        public List<int> ElementIds = new List<int>();

        public List<XYZ> Vertices = new List<XYZ>();
    }

    /// <summary>
    /// Colour channels and transparency as ints. WriteBatch reads transparency as a percentage and
    /// ComputeHash keeps the low byte of each field.
    /// </summary>
    public struct MaterialAppearance
    {
        public int Red;

        public int Green;

        public int Blue;

        public int Transparency;

        public MaterialAppearance(int red, int green, int blue, int transparency)
        {
            Red = red;
            Green = green;
            Blue = blue;
            Transparency = transparency;
        }

        /// <summary>
        /// All fields at -1 mark an unset appearance.
        /// </summary>
        public static readonly MaterialAppearance Unset = new MaterialAppearance(-1, -1, -1, -1);

        /// <summary>
        /// Equality compares all four fields, and != below is its exact negation.
        /// </summary>
        public static bool operator ==(MaterialAppearance first, MaterialAppearance second)
        {
            if (first.Red == second.Red)
            {
                if (first.Green == second.Green)
                {
                    if (first.Blue == second.Blue)
                    {
                        return first.Transparency == second.Transparency;
                    }
                }
            }

            return false;
        }

        public static bool operator !=(MaterialAppearance first, MaterialAppearance second)
        {
            if (first.Red == second.Red)
            {
                if (first.Green == second.Green)
                {
                    if (first.Blue == second.Blue)
                    {
                        return first.Transparency != second.Transparency;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Two uppercase hex digits per field, so (16,32,48,0) gives "R10G20B30A00".
        /// </summary>
        public override string ToString()
        {
            string format = "R{0:X2}G{1:X2}B{2:X2}A{3:X2}";

            return string.Format(format, Red, Green, Blue, Transparency);
        }
    }

    /// <summary>
    /// Truncated, scaled coordinates. Default struct equality over all three fields lets the
    /// HashSet in AppendQuantizedPoints detect repeats.
    /// </summary>
    private struct QuantizedPoint
    {
        public int Y;

        public int Z;

        public int X;
    }

    /// <summary>
    /// All three fields share offset zero, so a byte array stored in Bytes can be read through
    /// Shorts or Ints as the same memory.
    /// </summary>
    [StructLayout(LayoutKind.Explicit, Pack = 2)]
    private sealed class ByteShortIntView
    {
        [FieldOffset(0)]
        public byte[] Bytes;

        [FieldOffset(0)]
        public short[] Shorts;

        [FieldOffset(0)]
        public int[] Ints;
    }
}
