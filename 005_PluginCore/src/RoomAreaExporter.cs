/*
 * Reads Revit rooms and areas and passes each one's parameters and plan geometry to a
 * ReportWriter. ExportRooms and ExportAreas skip zero-area elements, gather labels through
 * GetLabels, and pick one of two geometry paths from a writer setting. GetFloorOutlines keeps
 * near-horizontal triangles of the element's solid. GetProjectedBoundaryLoops tessellates boundary
 * segments, joins neighbours with JoinSegments and flattens the points. Both paths reorder each
 * point's axes, subtract result.klk and project onto result.kli and result.klj, so the
 * ExportResult must already hold those values.
 */
using Autodesk.Revit.DB;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

internal sealed class RoomAreaExporter
{
	/// <summary>
	/// Intersect is the only member; JoinSegments throws NotSupportedException for any other value.
	/// </summary>
	private enum JoinMode
	{
		Intersect
	}

	/// <summary>
	/// Double, Integer and String storage return true and ElementId returns false; any other
	/// storage type, such as None, reaches the ArgumentException.
	/// </summary>
	public bool IsSupportedParameter(Autodesk.Revit.DB.Parameter parameter)
	{
		if (parameter.StorageType == StorageType.Double)
		{
			return true;
		}
		if (parameter.StorageType == StorageType.ElementId)
		{
			return false;
		}
		if (parameter.StorageType == StorageType.Integer)
		{
			return true;
		}
		if (parameter.StorageType == StorageType.String)
		{
			return true;
		}
		throw new ArgumentException();
	}

	/// <summary>
	/// The list holds the parameters of the first room the collector returns; with no rooms it is
	/// empty.
	/// </summary>
	public List<Autodesk.Revit.DB.Parameter> GetRoomParameters(Autodesk.Revit.DB.Document document)
	{
		List<Autodesk.Revit.DB.Parameter> list = new List<Autodesk.Revit.DB.Parameter>();
		FilteredElementCollector collector = new FilteredElementCollector(document);
		collector.OfCategory(BuiltInCategory.OST_Rooms);
		if (!collector.Any())
		{
			return list;
		}
		Element room = collector.FirstOrDefault();
		if (room == null)
		{
			return list;
		}
		foreach (Autodesk.Revit.DB.Parameter item in room.Parameters)
		{
			if (item != null)
			{
				list.Add(item);
			}
		}
		return list;
	}

	/// <summary>
	/// Returns (room UniqueId, level UniqueId) pairs and leaves out rooms with no level. Any
	/// exception while collecting yields an empty list rather than a partial one.
	/// </summary>
	public List<Tuple<string, string>> GetRoomIdLevelPairs(Autodesk.Revit.DB.Document document)
	{
		List<Tuple<string, string>> result;
		try
		{
			List<Tuple<string, string>> pairs = new List<Tuple<string, string>>();
			FilteredElementCollector collector = new FilteredElementCollector(document);
			collector.OfCategory(BuiltInCategory.OST_Rooms);
			if (!collector.Any())
			{
				return pairs;
			}
			result = collector
				.Where(element => (element as Autodesk.Revit.DB.Architecture.Room).Level != null)
				.Select(element => new Tuple<string, string>(element.UniqueId, (element as Autodesk.Revit.DB.Architecture.Room).Level.UniqueId))
				.ToList();
		}
		catch (Exception)
		{
			result = new List<Tuple<string, string>>();
		}
		return result;
	}

	/// <summary>
	/// Writes each Room's name, number, area and labels, then its geometry in the form chosen by
	/// writer.__nfad68ac0baa3b90e1f426668; non-room elements are skipped.
	/// </summary>
	private static void ExportRooms(Autodesk.Revit.DB.Document document, ExportResult result, ReportWriter writer, string suffix, IEnumerable<Element> elements)
	{
		foreach (Element item in elements)
		{
			Autodesk.Revit.DB.Architecture.Room room = item as Autodesk.Revit.DB.Architecture.Room;
			if (room == null)
			{
				continue;
			}
			// room.Area is in square feet, so the linear feet-to-metres conversion is applied
			// twice to scale by its square.
			double area = UnitConverter.FeetToMetres(UnitConverter.FeetToMetres(room.Area));
			if (area == 0.0)
			{
				// A zero-area room is passed to the writer with its name and the suffix and gets
				// no geometry.
				writer.__n95244104fec2dad384b76434(StringTable.cxg(-417500552) + room.Name + suffix);
				continue;
			}
			List<ParameterEntry> list = new List<ParameterEntry>();
			list.Add(new ParameterEntry(StringTable.cxg(-417500585), room.Name));
			list.Add(new ParameterEntry(StringTable.cxg(-417500248), room.Number));
			list.Add(writer.__n8efc696b615d28da6f0e72e3(StringTable.cxg(-417500225), area));
			List<LabelSet> labels = GetLabels(room, writer.__n48c30e9f9f095c557e0f36f3());
			switch (writer.__nfad68ac0baa3b90e1f426668())
			{
			// Triangles come from the room's computed solid, since view is null, and the height
			// range found there is passed along.
			case GeometryMode.ある部屋平面形状の外周ポリライン:
			{
				double minZ;
				double maxZ;
				List<RoomOutline> outlines = GetFloorOutlines(document, null, room, result, writer, out minZ, out maxZ);
				writer.__n1f24c296c7b7d3d47b62d911(room.UniqueId, list, labels, outlines, area, minZ, maxZ);
				break;
			}
			case GeometryMode.メッシュ頂点の最小値最大値XYZ:
			{
				// Plan boundary loops are sent instead, with no height range.
				List<List<Double2>> loops = GetProjectedBoundaryLoops(room, result);
				writer.__n1f24c296c7b7d3d47b62d911(room.UniqueId, list, labels, loops, area);
				break;
			}
			default:
				// An unknown mode throws, ending the loop for all remaining elements.
				throw new NotSupportedException();
			}
		}
	}

	/// <summary>
	/// Same flow as ExportRooms for Area elements, without name and number entries; in the triangle
	/// mode geometry is read through the given plan view.
	/// </summary>
	private static void ExportAreas(Autodesk.Revit.DB.Document document, ReportWriter writer, string suffix, ExportResult result, IEnumerable<Element> elements, ViewPlan view)
	{
		foreach (Element item in elements)
		{
			Area area = item as Area;
			if (area == null)
			{
				continue;
			}
			if (area.Area == 0.0)
			{
				writer.__n95244104fec2dad384b76434(StringTable.cxg(-417500240) + area.Name + suffix);
				continue;
			}
			List<LabelSet> labels = GetLabels(area, writer.__n48c30e9f9f095c557e0f36f3());
			switch (writer.__na096ad7424fa96971f89db3b())
			{
			case GeometryMode.ある部屋平面形状の外周ポリライン:
			{
				List<RoomOutline> outlines = GetFloorOutlines(document, view, area, result, writer, out double minZ, out double maxZ);
				writer.__n502fcc0625059a91045078c8(area.UniqueId, labels, outlines);
				break;
			}
			case GeometryMode.メッシュ頂点の最小値最大値XYZ:
			{
				List<List<Double2>> loops = GetProjectedBoundaryLoops(area, result);
				bool handled = false;
				// If a label named cxg(-417500568) has the caption cxg(-417500187), the loops go
				// to __na42acb22daa987c4a366c5bd without an area; otherwise
				// __n502fcc0625059a91045078c8 gets them with the area in square metres.
				IEnumerable<LabelSet> matching = labels.Where(label => label.Label == StringTable.cxg(-417500568));
				if (matching.Count() > 0)
				{
					if (matching.Select(label => label.Caption).Contains(StringTable.cxg(-417500187)))
					{
						writer.__na42acb22daa987c4a366c5bd(area.UniqueId, labels, loops);
						handled = true;
					}
				}
				if (!handled)
				{
					writer.__n502fcc0625059a91045078c8(area.UniqueId, labels, loops, UnitConverter.FeetToMetres(UnitConverter.FeetToMetres(area.Area)));
				}
				break;
			}
			default:
				throw new NotSupportedException();
			}
		}
	}

	/// <summary>
	/// Widens minZ and maxZ (in feet) over every triangle and keeps triangles whose unit normal has
	/// Z below -0.99, facing almost straight down. With flip set, vertices 1 and 2 are swapped
	/// first, which negates the cross product, so the test keeps triangles whose stored winding
	/// faces up.
	/// </summary>
	private static void CollectDownwardTriangles(Solid solid, ExportResult result, List<RoomOutline> outlines, ref double minZ, ref double maxZ, bool flip)
	{
		foreach (Face face in solid.Faces)
		{
			Mesh mesh = face.Triangulate();
			if (mesh == null)
			{
				continue;
			}
			for (int t = 0; t < mesh.NumTriangles; t++)
			{
				MeshTriangle triangle = mesh.get_Triangle(t);
				XYZ vertex = triangle.get_Vertex(0);
				XYZ vertex2;
				XYZ vertex3;
				if (flip)
				{
					vertex2 = triangle.get_Vertex(2);
					vertex3 = triangle.get_Vertex(1);
				}
				else
				{
					vertex2 = triangle.get_Vertex(1);
					vertex3 = triangle.get_Vertex(2);
				}
				minZ = Math.Min(minZ, Math.Min(vertex.Z, Math.Min(vertex2.Z, vertex3.Z)));
				maxZ = Math.Max(maxZ, Math.Max(vertex.Z, Math.Max(vertex2.Z, vertex3.Z)));
				if ((vertex2 - vertex).CrossProduct(vertex3 - vertex).Normalize().Z < -0.99)
				{
					RoomOutline outline = new RoomOutline();
					for (int i = 0; i < 3; i++)
					{
						// For example, a converted point with X=1, Y=2, Z=3 becomes (2, 3, 1)
						// before the shift by result.klk and the two dot products.
						XYZ point = UnitConverter.FeetToMetres(triangle.get_Vertex(i));
						point = new XYZ(point.Y, point.Z, point.X);
						point -= result.klk;
						outline.jos[i].caz = result.kli.DotProduct(point);
						outline.jos[i].cba = result.klj.DotProduct(point);
					}
					outlines.Add(outline);
				}
			}
		}
	}

	/// <summary>
	/// Without a view the solid comes from SpatialElementGeometryCalculator and is scanned
	/// unflipped; with a view every Solid in the element's view geometry is scanned with flip set.
	/// </summary>
	private static List<RoomOutline> GetFloorOutlines(Autodesk.Revit.DB.Document document, ViewPlan view, SpatialElement element, ExportResult result, ReportWriter writer, out double minZ, out double maxZ)
	{
		// The float extremes let the first vertex set both bounds; if no triangle is seen they
		// stay at these extremes.
		minZ = float.MaxValue;
		maxZ = -float.MaxValue;
		List<RoomOutline> list = new List<RoomOutline>();
		// A Revit ArgumentException returns the triangles gathered so far with no message; any
		// other exception does the same but is reported with the element name.
		try
		{
			if (view == null)
			{
				Solid geometry = new SpatialElementGeometryCalculator(document).CalculateSpatialElementGeometry(element).GetGeometry();
				CollectDownwardTriangles(geometry, result, list, ref minZ, ref maxZ, false);
			}
			else
			{
				Options options = new Options();
				options.ComputeReferences = true;
				options.IncludeNonVisibleObjects = true;
				options.View = view;
				foreach (GeometryObject current in element.get_Geometry(options))
				{
					if (current is Solid)
					{
						CollectDownwardTriangles(current as Solid, result, list, ref minZ, ref maxZ, true);
					}
				}
			}
			// result.klk.Y is subtracted because after the (Y, Z, X) reorder the Y slot holds the
			// original Z.
			minZ = UnitConverter.FeetToMetres(minZ) - result.klk.Y;
			maxZ = UnitConverter.FeetToMetres(maxZ) - result.klk.Y;
		}
		catch (Autodesk.Revit.Exceptions.ArgumentException)
		{
		}
		catch (Exception)
		{
			writer.__n95244104fec2dad384b76434(StringTable.cxg(-417500194) + element.Name);
		}
		return list;
	}

	/// <summary>
	/// A window of before, current and next starts at the last two segments, so with 4 segments the
	/// first pass trims and emits segment 3 between 2 and 0, and later passes emit 0, 1 and 2, each
	/// once.
	/// </summary>
	private static List<List<XYZ>> GetBoundaryLoops(SpatialElement element)
	{
		SpatialElementBoundaryOptions options = new SpatialElementBoundaryOptions();
		options.StoreFreeBoundaryFaces = false;
		IList<IList<BoundarySegment>> boundarySegments = element.GetBoundarySegments(options);
		List<List<XYZ>> loops = new List<List<XYZ>>();
		foreach (IList<BoundarySegment> segments in boundarySegments)
		{
			List<XYZ> points = new List<XYZ>();
			// With Count 1 both indices wrap to 0, so the lone segment is its own neighbour.
			int beforePrevious = segments.Count - 2;
			if (beforePrevious < 0)
			{
				beforePrevious += segments.Count;
			}
			int previous = segments.Count - 1;
			if (previous < 0)
			{
				previous += segments.Count;
			}
			IList<XYZ> before = GetSegmentCurve(segments[beforePrevious]).Tessellate();
			IList<XYZ> current = GetSegmentCurve(segments[previous]).Tessellate();
			for (int i = 0; i < segments.Count; i++)
			{
				IList<XYZ> next = GetSegmentCurve(segments[i]).Tessellate();
				if (next.Count >= 2 && current.Count >= 2 && next.Count >= 2)
				{
					JoinSegments(before, current, next, JoinMode.Intersect);
					// Only bound curves advance the window. Current's last point is dropped
					// because the next segment's start supplies it.
					if (GetSegmentCurve(segments[i]).IsBound)
					{
						for (int j = 0; j < current.Count - 1; j++)
						{
							points.Add(current[j]);
						}
						before = current;
						current = next;
					}
				}
			}
			loops.Add(points);
		}
		return loops;
	}

	private static Curve GetSegmentCurve(BoundarySegment segment)
	{
		return segment.GetCurve();
	}

	/// <summary>
	/// Converts boundary points from feet to metres, then applies the same reorder, shift and
	/// projection as CollectDownwardTriangles.
	/// </summary>
	private static List<List<Double2>> GetProjectedBoundaryLoops(SpatialElement element, ExportResult result)
	{
		List<List<XYZ>> boundaryLoops = GetBoundaryLoops(element);
		List<List<Double2>> loops = new List<List<Double2>>();
		foreach (List<XYZ> current in boundaryLoops)
		{
			List<Double2> points = new List<Double2>();
			foreach (XYZ item in current)
			{
				XYZ point = UnitConverter.FeetToMetres(item);
				point = new XYZ(point.Y, point.Z, point.X);
				point -= result.klk;
				double x = result.kli.DotProduct(point);
				double y = result.klj.DotProduct(point);
				points.Add(new Double2(x, y));
			}
			loops.Add(points);
		}
		return loops;
	}

	/// <summary>
	/// Each kept parameter gives a LabelSet of its name, the string from Encryptor.hio, an optional
	/// display unit name and its storage type name.
	/// </summary>
	private static List<LabelSet> GetLabels(Element element, Dictionary<string, object> filter)
	{
		List<LabelSet> labels = new List<LabelSet>();
		foreach (Autodesk.Revit.DB.Parameter parameter in element.Parameters)
		{
			string name = parameter.Definition.Name;
			// A null filter keeps every parameter; otherwise only filter keys and three fixed
			// names pass.
			if (filter != null && !filter.ContainsKey(name) && name != StringTable.cxg(-417500568) && name != StringTable.cxg(-417500585) && name != StringTable.cxg(-417500248))
			{
				continue;
			}
			if (!parameter.HasValue)
			{
				continue;
			}
			string value = Encryptor.hio(parameter, element.Document);
			if (value == null)
			{
				continue;
			}
			string text = null;
			try
			{
				// A unit name is recorded only for numeric storage with a defined display unit; an
				// exception here leaves it null but keeps the label.
				if (parameter.StorageType != StorageType.ElementId && parameter.StorageType != StorageType.String && parameter.DisplayUnitType != DisplayUnitType.DUT_UNDEFINED)
				{
					text = parameter.DisplayUnitType.ToString();
				}
			}
			catch (Exception)
			{
			}
			labels.Add(new LabelSet(name, value, text, parameter.StorageType.ToString()));
		}
		return labels;
	}

	/// <summary>
	/// Removes every occurrence of one fixed substring; VerifyXmlChars then returns the text if
	/// every character is valid XML and throws XmlException otherwise.
	/// </summary>
	public static string SanitizeXmlText(string text)
	{
		if (text == null)
		{
			return null;
		}
		text = text.Replace(StringTable.cxg(-417500366), string.Empty);
		return System.Xml.XmlConvert.VerifyXmlChars(text);
	}

	/// <summary>
	/// Mutates current so its ends meet its neighbours, using X and Y only. Current's first point
	/// becomes eem's result for before's last edge and current's first edge; if eem returns
	/// nothing, before's last point is inserted in front so the chain stays connected. The end is
	/// replaced the same way against next, and left alone when eem returns nothing. Each list needs
	/// at least two points.
	/// </summary>
	private static void JoinSegments(IList<XYZ> before, IList<XYZ> current, IList<XYZ> next, JoinMode mode)
	{
		if (mode != JoinMode.Intersect)
		{
			throw new NotSupportedException();
		}
		XYZ item = before[before.Count - 2];
		XYZ item2 = before[before.Count - 1];
		XYZ item3 = current[0];
		XYZ item4 = current[1];
		Double2? intersectionPoint = GeometryMath.eem(new Double2(item.X, item.Y), new Double2(item2.X, item2.Y), new Double2(item3.X, item3.Y), new Double2(item4.X, item4.Y));
		if (!intersectionPoint.HasValue)
		{
			current.Insert(0, item2);
		}
		else
		{
			current[0] = new XYZ(intersectionPoint.Value.X, intersectionPoint.Value.Y, item.Z);
		}
		// Read after a possible insert, so these still address current's last edge.
		item = current[current.Count - 2];
		item2 = current[current.Count - 1];
		item3 = next[0];
		item4 = next[1];
		intersectionPoint = GeometryMath.eem(new Double2(item.X, item.Y), new Double2(item2.X, item2.Y), new Double2(item3.X, item3.Y), new Double2(item4.X, item4.Y));
		if (intersectionPoint.HasValue)
		{
			current[current.Count - 1] = new XYZ(intersectionPoint.Value.X, intersectionPoint.Value.Y, item.Z);
		}
	}

	/// <summary>
	/// Adds one child element per parameter with non-empty AsString text whose name is not
	/// excluded, holding the name and text as attributes.
	/// </summary>
	private void AppendParameterElements(Element element, XElement parent, string[] excludedNames)
	{
		foreach (Autodesk.Revit.DB.Parameter parameter in element.Parameters)
		{
			string text = parameter.AsString() == null ? string.Empty : parameter.AsString();
			if (text == string.Empty)
			{
				continue;
			}
			if (!excludedNames.Contains(parameter.Definition.Name))
			{
				XElement xElement = new XElement((XName)StringTable.cxg(-417500406));
				xElement.SetAttributeValue((XName)StringTable.cxg(-417500585), parameter.Definition.Name);
				xElement.SetAttributeValue((XName)StringTable.cxg(-417500389), text);
				parent.Add(xElement);
			}
		}
	}
}
