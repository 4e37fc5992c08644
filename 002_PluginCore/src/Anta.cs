/*
 * Reads outlines from a drawing file through line-based keyword records and builds Contour objects
 * that hold tags, closed paths, open alternatives and an optional start point. ReadContourSet and
 * ReadMergedContours call ReadContourFile once per layer and then chain fixed steps: splitting
 * contours into single paths, separating outer outlines from nested ones, merging hole paths into
 * the outlines that contain them, attaching paths whose region contains a contour's start point,
 * and clipping against cutter outlines. WriteContours saves contours as XML. A small descriptor
 * for a reflected class type follows.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;

internal sealed class ContourFile
{
	/// <summary>
	/// The getters return the live lists, so callers that add to or reverse them change the contour
	/// itself; helpers such as SplitPaths and AttachMatchingPaths copy list references, so one path
	/// list can belong to several contours.
	/// </summary>
	public sealed class Contour
	{
		private List<TagEntry> tags = new List<TagEntry>();

		private List<List<Double2>> paths = new List<List<Double2>>();

		private List<List<Double2>> alternatives = new List<List<Double2>>();

		/// <summary>
		/// Set only when a contour record carries two coordinates; AttachMatchingPaths skips
		/// contours without it.
		/// </summary>
		public Double2? Start;

		public Contour()
		{
		}

		public List<TagEntry> GetTags()
		{
			return tags;
		}

		public List<List<Double2>> GetPaths()
		{
			return paths;
		}

		public List<List<Double2>> GetAlternatives()
		{
			return alternatives;
		}
	}

	public sealed class TagEntry
	{
		public string Key;

		public string Value;

		public TagEntry(string key, string value)
		{
			this.Key = key;
			this.Value = value;
		}
	}

	/// <summary>
	/// Adds one tag under a fixed key with the given value to each contour that has no tag with
	/// that key yet; existing values are kept. Callers pass a layer name here.
	/// </summary>
	private static void AddMissingTag(List<Contour> contours, string value)
	{
		foreach (Contour contour in contours)
		{
			bool found = false;
			foreach (TagEntry tag in contour.GetTags())
			{
				if (tag.Key == StringResolver.Decode(344112526))
				{
					found = true;
				}
			}
			if (!found)
			{
				contour.GetTags().Add(new TagEntry(StringResolver.Decode(344112526), value));
			}
		}
	}

	/// <summary>
	/// For each contour with a start point, takes the first candidate whose paths all agree with
	/// that point and appends those paths to the contour. A candidate with no paths always matches,
	/// because inside stays true.
	/// </summary>
	private static void AttachMatchingPaths(List<Contour> contours, List<Contour> candidates, bool addUnmatched)
	{
		foreach (Contour contour in contours)
		{
			if (!contour.Start.HasValue)
			{
				continue;
			}
			Contour match = null;
			foreach (Contour candidate in candidates)
			{
				bool inside = true;
				foreach (List<Double2> path in candidate.GetPaths())
				{
					bool positive = PolygonGeometry.HasPositiveArea(path);
					bool hit = PolygonGeometry.IsInsideByCrossing(contour.Start.Value, path);
					// A positive-area path must contain the point and any other path must not.
					// Example: the point lies in the outer ring and outside a reversed hole, so
					// both terms are true and inside stays true; a point inside the hole fails.
					inside = (inside && (positive ? hit : (!hit)));
				}
				if (inside)
				{
					match = candidate;
					contour.GetPaths().AddRange(candidate.GetPaths());
					break;
				}
			}
			// Removing the match after the inner loop ends keeps the foreach valid and lets each
			// candidate match at most one contour.
			if (match != null)
			{
				candidates.Remove(match);
			}
		}
		// Leftover candidates become new untagged contours without a start point, carrying both
		// paths and alternatives.
		if (addUnmatched)
		{
			foreach (Contour remaining in candidates)
			{
				Contour contour = new Contour();
				contour.GetPaths().AddRange(remaining.GetPaths());
				contour.GetAlternatives().AddRange(remaining.GetAlternatives());
				contours.Add(contour);
			}
		}
	}

	/// <summary>
	/// True only when every point passes the crossing test against outline; an empty points list
	/// gives true.
	/// </summary>
	private static bool ContainsAll(List<Double2> outline, List<Double2> points)
	{
		foreach (Double2 point in points)
		{
			if (!PolygonGeometry.IsInsideByCrossing(point, outline))
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Only each contour's first path is tested. The first pass keeps contours not fully inside
	/// another contour's first path. The second pass, over what remains, moves any contour that
	/// lies inside another remaining one into the result as well. Everything left after both passes
	/// is handed to MergeHoles as holes of the result. Contours with no paths never reach the
	/// result.
	/// </summary>
	private static List<Contour> FindOuterContours(List<Contour> contours, bool addUnmatched)
	{
		List<Contour> outer = new List<Contour>();
		foreach (Contour contour in contours)
		{
			if (contour.GetPaths().Count == 0)
			{
				continue;
			}
			if (contour.GetPaths()[0].Count != 0)
			{
				bool nested = false;
				foreach (Contour other in contours)
				{
					if (other.GetPaths().Count != 0 && other.GetPaths()[0].Count != 0 && contour != other && ContainsAll(other.GetPaths()[0], contour.GetPaths()[0]))
					{
						nested = true;
						break;
					}
				}
				if (!nested)
				{
					outer.Add(contour);
				}
			}
		}
		// Removing the first-pass outlines here means the second pass compares nested contours
		// only with each other.
		contours.RemoveAll((Contour c) => outer.Contains(c));
		foreach (Contour inner in contours)
		{
			if (inner.GetPaths().Count != 0 && inner.GetPaths()[0].Count != 0)
			{
				foreach (Contour other in contours)
				{
					if (other.GetPaths().Count != 0 && other.GetPaths()[0].Count != 0 && inner != other && ContainsAll(other.GetPaths()[0], inner.GetPaths()[0]))
					{
						outer.Add(inner);
					}
				}
			}
		}
		contours.RemoveAll((Contour c) => outer.Contains(c));
		MergeHoles(outer, contours, addUnmatched);
		return outer;
	}

	/// <summary>
	/// Holes are first deduplicated: a hole is dropped when its first path has exactly the same
	/// spatial-index center and area as a hole already kept, using exact floating-point equality.
	/// Each non-empty path of a kept hole is then reversed in place and appended to the first
	/// target that has any path containing the path's first point. The reversal flips orientation,
	/// which is how AttachMatchingPaths tells holes from outer rings.
	/// </summary>
	private static void MergeHoles(List<Contour> targets, List<Contour> holes, bool addUnmatched)
	{
		List<Contour> unique = new List<Contour>();
		foreach (Contour hole in holes)
		{
			bool duplicate = false;
			foreach (Contour existing in unique)
			{
				Polygon holePolygon = new Polygon(hole.GetPaths()[0]);
				Polygon existingPolygon = new Polygon(existing.GetPaths()[0]);
				if (holePolygon.GetSpatialIndex().Center() == existingPolygon.GetSpatialIndex().Center() && holePolygon.GetArea() == existingPolygon.GetArea())
				{
					duplicate = true;
				}
			}
			if (!duplicate)
			{
				unique.Add(hole);
			}
		}
		foreach (Contour hole in unique)
		{
			foreach (List<Double2> path in hole.GetPaths())
			{
				if (path.Count <= 0)
				{
					continue;
				}
				bool added = false;
				foreach (Contour target in targets)
				{
					foreach (List<Double2> targetPath in target.GetPaths())
					{
						if (PolygonGeometry.IsInsideByCrossing(path[0], targetPath))
						{
							path.Reverse();
							target.GetPaths().Add(path);
							added = true;
							break;
						}
					}
					if (added)
					{
						break;
					}
				}
				// With addUnmatched, a path that no target contains becomes a new contour of its
				// own, still reversed.
				if (!added && addUnmatched)
				{
					path.Reverse();
					Contour contour = new Contour();
					contour.GetPaths().Add(path);
					targets.Add(contour);
				}
			}
		}
	}

	/// <summary>
	/// Creates one contour per path and one per alternative. Each copy gets the parent's tag
	/// entries by reference but not its start point.
	/// </summary>
	private static List<Contour> SplitPaths(List<Contour> contours)
	{
		List<Contour> list = new List<Contour>();
		foreach (Contour contour in contours)
		{
			foreach (List<Double2> path in contour.GetPaths())
			{
				Contour single = new Contour();
				single.GetTags().AddRange(contour.GetTags());
				single.GetPaths().Add(path);
				list.Add(single);
			}
			foreach (List<Double2> alternative in contour.GetAlternatives())
			{
				Contour single = new Contour();
				single.GetTags().AddRange(contour.GetTags());
				single.GetAlternatives().Add(alternative);
				list.Add(single);
			}
		}
		return list;
	}

	private static Bounds2D GetBounds(List<Double2> points)
	{
		Bounds2D bounds = new Bounds2D();
		foreach (Double2 point in points)
		{
			bounds.ExpandToInclude(point);
		}
		return bounds;
	}

	/// <summary>
	/// Each contour's paths pass through SubtractPath once for every cutter path, and each call
	/// works on the previous call's output. An empty cutter list leaves every contour unchanged.
	/// </summary>
	private static void SubtractContours(List<Contour> contours, List<Contour> cutters)
	{
		if (cutters.Count == 0)
		{
			return;
		}
		foreach (Contour contour in contours)
		{
			List<List<Double2>> paths = new List<List<Double2>>(contour.GetPaths());
			foreach (Contour cutter in cutters)
			{
				foreach (List<Double2> cutterPath in cutter.GetPaths())
				{
					paths = SubtractPath(paths, cutterPath);
				}
			}
			// Clearing and refilling keeps the same list object, so other references to it see the
			// clipped paths.
			contour.GetPaths().RemoveAll((List<Double2> path) => true);
			contour.GetPaths().AddRange(paths);
		}
	}

	/// <summary>
	/// Axis-aligned overlap test: twice the center distance must be below the summed sizes on both
	/// axes. Example: centers 0 and 3 with sizes 2 and 4 give 6 &lt; 6, which is false, so boxes
	/// that only touch do not overlap.
	/// </summary>
	private static bool Overlaps(Bounds2D a, Bounds2D b)
	{
		if (!(Math.Abs(a.Center().X - b.Center().X) * 2.0 < a.Size().X + b.Size().X))
		{
			return false;
		}
		return Math.Abs(a.Center().Y - b.Center().Y) * 2.0 < a.Size().Y + b.Size().Y;
	}

	/// <summary>
	/// Paths whose bounds miss the cutter's bounds pass through unchanged. Other paths go through
	/// PolygonSet.Difference, and each resulting ring replaces the original path, so one path can
	/// become zero or several paths.
	/// </summary>
	private static List<List<Double2>> SubtractPath(List<List<Double2>> paths, List<Double2> cutter)
	{
		List<List<Double2>> list = new List<List<Double2>>();
		Bounds2D cutterBounds = GetBounds(cutter);
		foreach (List<Double2> path in paths)
		{
			if (Overlaps(GetBounds(path), cutterBounds))
			{
				PolygonSet pathSet = new PolygonSet(path);
				PolygonSet cutterSet = new PolygonSet(cutter);
				PolygonSet result = cutterSet.Difference(pathSet, 0, false, 8);
				for (int i = 0; i < result.RingCount(); i++)
				{
					list.Add(result.GetRing(i).GetVertices());
				}
			}
			else
			{
				list.Add(path);
			}
		}
		return list;
	}

	/// <summary>
	/// Order matters. Hole paths are merged into the single-path openings before those openings are
	/// attached to rooms by start point. Subtraction runs before the extra layer is added, so extra
	/// contours are never clipped. Room and extra contours are tagged with their own layer names.
	/// </summary>
	public static List<Contour> ReadContourSet(string fileName, string extraLayer, string openingLayer, string roomLayer, string holeLayer, string subtractLayer, bool keepOpen)
	{
		List<Contour> list = ReadContourFile(fileName, roomLayer, false, keepOpen, false);
		AddMissingTag(list, roomLayer);
		List<Contour> openings = SplitPaths(ReadContourFile(fileName, openingLayer, !keepOpen, keepOpen, false));
		List<Contour> holes = ReadContourFile(fileName, holeLayer, true, false, false);
		MergeHoles(openings, holes, keepOpen);
		AttachMatchingPaths(list, openings, keepOpen);
		if (subtractLayer != null)
		{
			List<Contour> cutters = ReadContourFile(fileName, subtractLayer, false, keepOpen, false);
			SubtractContours(list, cutters);
		}
		if (extraLayer != null)
		{
			List<Contour> extra = SplitPaths(ReadContourFile(fileName, extraLayer, !keepOpen, keepOpen, false));
			extra = FindOuterContours(extra, false);
			AddMissingTag(extra, extraLayer);
			list.AddRange(extra);
		}
		return list;
	}

	/// <summary>
	/// Builds two groups independently, each from a main layer and an optional extra layer, then
	/// splits, groups and tags them with the main layer name. loaderOption is passed only for the
	/// first group's reads.
	/// </summary>
	public static List<Contour> ReadMergedContours(string fileName, string firstLayer, string secondLayer, bool loaderOption, string firstExtraLayer, string secondExtraLayer)
	{
		List<Contour> list = SplitPaths(ReadContourFile(fileName, firstLayer, true, false, loaderOption));
		if (!string.IsNullOrEmpty(firstExtraLayer))
		{
			list.AddRange(SplitPaths(ReadContourFile(fileName, firstExtraLayer, true, false, loaderOption)));
		}
		list = FindOuterContours(list, false);
		AddMissingTag(list, firstLayer);
		List<Contour> list2 = SplitPaths(ReadContourFile(fileName, secondLayer, true, false, false));
		if (!string.IsNullOrEmpty(secondExtraLayer))
		{
			list2.AddRange(SplitPaths(ReadContourFile(fileName, secondExtraLayer, true, false, false)));
		}
		list2 = FindOuterContours(list2, false);
		AddMissingTag(list2, secondLayer);
		list.AddRange(list2);
		return list;
	}

	/// <summary>
	/// Passes a null layer to the loader and applies none of the grouping steps.
	/// </summary>
	public static List<Contour> ReadContours(string fileName)
	{
		return ReadContourFile(fileName, null, true, false, false);
	}

	/// <summary>
	/// Returns null when the file does not exist. Each line is split on spaces and commas, and its
	/// first token selects the record kind. unit, scale and current carry over from one reader to
	/// the next.
	/// </summary>
	public static List<Contour> ReadContourFile(string fileName, string layer, bool loaderFlag, bool keepOpen, bool loaderOption)
	{
		if (!File.Exists(fileName))
		{
			return null;
		}
		List<Contour> list = new List<Contour>();
		nt.enn();
		StreamReader[] readers = new StreamReader[50];
		readers = DwgLoaderInterop.LoadAdtRoomReaders(fileName, layer, loaderFlag, loaderOption);
		double unit = 1.0;
		double scale = 1.0;
		Contour current = null;
		Dictionary<Double2, int> pointCache = new Dictionary<Double2, int>();
		// Only slots 0 to 49 are read, and null slots are skipped.
		for (int index = 0; index < 50; index++)
		{
			if (readers[index] == null)
			{
				continue;
			}
			string line;
			while ((line = readers[index].ReadLine()) != null)
			{
				char[] separator = new char[2]
				{
					' ',
					','
				};
				string[] parts = line.Split(separator, StringSplitOptions.RemoveEmptyEntries);
				if (parts.Length < 1)
				{
					continue;
				}
				string keyword = parts[0];
				if (keyword == StringResolver.Decode(344109554))
				{
					unit = double.Parse(parts[1], nt.InvariantCulture);
				}
				else if (keyword == StringResolver.Decode(344109538))
				{
					scale = double.Parse(parts[1], nt.InvariantCulture);
					// A zero scale falls back to the last unit value, or to 0.001 if unit is also
					// zero.
					if (scale == 0.0)
					{
						scale = ((!(unit == 0.0)) ? unit : 0.001);
					}
				}
				else if (keyword == StringResolver.Decode(344106942))
				{
					current = new Contour();
					list.Add(current);
					if (parts.Length > 2)
					{
						// The start point uses the scale in effect at this line, so a scale record
						// only applies to contours that come after it.
						current.Start = new Double2(double.Parse(parts[1], nt.InvariantCulture) * scale, double.Parse(parts[2], nt.InvariantCulture) * scale);
					}
				}
				else if (keyword == StringResolver.Decode(344109057))
				{
					// Entities are read from the same reader with an unbounded window, so the
					// outer while loop resumes wherever that call stops. pointCache is shared by
					// every block in the file.
					NodeGroup group = DrawingLoader.ReadEntitiesFrom(readers[index], new Double2(double.MinValue, double.MinValue), new Double2(double.MaxValue, double.MaxValue), false, pointCache);
					if (group == null)
					{
						continue;
					}
					// Elements before the first LineShape are moved to the end and keep their
					// order. Example: [arc A, line L, arc B] becomes [L, B, A].
					List<SheetElement> ordered = new List<SheetElement>();
					List<SheetElement> leading = new List<SheetElement>();
					foreach (SheetElement element in group.Children)
					{
						if ((object)element is LineShape || ordered.Count > 0)
						{
							ordered.Add(element);
						}
						else
						{
							leading.Add(element);
						}
					}
					if (Enumerable.Count(leading) > 0)
					{
						ordered.AddRange(leading);
					}
					List<Double2> segment = new List<Double2>();
					List<Double2> points = new List<Double2>();
					foreach (SheetElement element in ordered)
					{
						List<int> indices = new List<int>();
						element.SetScale(scale);
						// The first element that yields at least two points starts the chain and
						// contributes its points at even indices. Elements with fewer points are
						// skipped.
						if (segment.Count == 0)
						{
							segment = new List<Double2>();
							element.CollectGeometry(ref segment, ref indices, null);
							if (segment.Count < 2)
							{
								segment.Clear();
								continue;
							}
							for (int i = 0; i < segment.Count; i += 2)
							{
								points.Add(segment[i]);
							}
							continue;
						}
						List<Double2> previous = segment;
						segment = new List<Double2>();
						element.CollectGeometry(ref segment, ref indices, null);
						if (segment.Count < 2)
						{
							segment = previous;
							continue;
						}
						Double2 last = previous[previous.Count - 1];
						Double2 first = segment[0];
						Double2 end = segment[segment.Count - 1];
						// Each new segment is turned so that it starts near the previous segment's
						// end. Example: the previous segment ends at (0,0) and the new one runs
						// from (5,0) to (0,0); 5 > 0, so it is reversed.
						if (last.DistanceTo(first) > last.DistanceTo(end))
						{
							segment.Reverse();
						}
						for (int j = 0; j < segment.Count; j += 2)
						{
							points.Add(segment[j]);
						}
					}
					List<Double2> cleaned = new List<Double2>();
					Double2 previousPoint = points[0];
					cleaned.Add(previousPoint);
					// Drops a point lying within 1E-06 of the preceding raw point. The comparison
					// uses the previous input point, not the last point kept.
					for (int k = 1; k < points.Count; k++)
					{
						Double2 point = points[k];
						if (point.DistanceTo(previousPoint) > 1E-06)
						{
							cleaned.Add(point);
						}
						previousPoint = point;
					}
					points = cleaned;
					Double2 lastPoint = segment[segment.Count - 1];
					// The outline counts as closed when the final segment's last point lies within
					// 0.05 of the first kept point. A single remaining point gets that endpoint
					// appended and is always treated as open.
					bool open = lastPoint.DistanceTo(points[0]) > 0.05;
					if (points.Count < 2)
					{
						points.Add(segment[segment.Count - 1]);
						open = true;
					}
					// Closed outlines with at least three points become paths. Other outlines are
					// kept as alternatives only with keepOpen; otherwise they are dropped.
					if (points.Count > 2 && !open)
					{
						current.GetPaths().Add(points);
					}
					else if (keepOpen && points.Count > 0)
					{
						current.GetAlternatives().Add(points);
					}
					// The list is already stored by reference, so reversing it here still leaves
					// the stored outline with positive area.
					if (!PolygonGeometry.HasPositiveArea(points))
					{
						points.Reverse();
					}
				}
				else if (keyword == StringResolver.Decode(344112572))
				{
					// The key is the second token and the value is the rest of the line from the
					// third token on, with inner spaces kept. Example: "T room 2 b" gives key
					// "room" and value "2 b". Tags seen before any contour record are ignored.
					if (current != null)
					{
						string value = string.Empty;
						if (Enumerable.Count(parts) > 2)
						{
							// Each IndexOf starts after the previous token, so a value whose text
							// also appears earlier in the line is still found at the right place.
							int start = line.IndexOf(parts[2], line.IndexOf(parts[1], line.IndexOf(parts[0]) + parts[0].Length) + parts[1].Length);
							value = line.Substring(start);
						}
						current.GetTags().Add(new TagEntry(parts[1], value));
					}
				}
			}
			readers[index].Close();
		}
		return list;
	}

	/// <summary>
	/// Writes a root element and one element per contour, with an optional start attribute made of
	/// X and Y joined by a separator. Under each contour come one child per tag and one child per
	/// path, with a child per point. Numbers use invariant formatting, and alternatives are not
	/// written.
	/// </summary>
	public static void WriteContours(List<Contour> contours, string fileName)
	{
		XmlWriter xmlWriter = XmlWriter.Create(fileName);
		xmlWriter.WriteStartDocument();
		xmlWriter.WriteStartElement(StringResolver.Decode(344087777));
		foreach (Contour contour in contours)
		{
			xmlWriter.WriteStartElement(StringResolver.Decode(344106942));
			if (contour.Start.HasValue)
			{
				Double2 start = contour.Start.Value;
				xmlWriter.WriteAttributeString(StringResolver.Decode(344112556), start.X.ToString(nt.InvariantCulture) + StringResolver.Decode(344073742) + start.Y.ToString(nt.InvariantCulture));
			}
			foreach (TagEntry tag in contour.GetTags())
			{
				xmlWriter.WriteStartElement(StringResolver.Decode(344112572));
				xmlWriter.WriteAttributeString(StringResolver.Decode(344112607), tag.Key);
				xmlWriter.WriteAttributeString(StringResolver.Decode(344110726), tag.Value);
				xmlWriter.WriteEndElement();
			}
			foreach (List<Double2> path in contour.GetPaths())
			{
				xmlWriter.WriteStartElement(StringResolver.Decode(344110456));
				foreach (Double2 point in path)
				{
					xmlWriter.WriteStartElement(StringResolver.Decode(344094490));
					xmlWriter.WriteAttributeString(StringResolver.Decode(344109379), point.X.ToString(nt.InvariantCulture));
					xmlWriter.WriteAttributeString(StringResolver.Decode(344109387), point.Y.ToString(nt.InvariantCulture));
					xmlWriter.WriteEndElement();
				}
				xmlWriter.WriteEndElement();
			}
			xmlWriter.WriteEndElement();
		}
		xmlWriter.WriteEndElement();
		xmlWriter.WriteEndDocument();
		xmlWriter.Close();
	}
}
/// <summary>
/// The formatted name and the generic flag are computed once in the constructor. Properties and
/// Fields are stored as passed, and CreateHandler always reports ElementKind.Class.
/// </summary>
internal sealed class ClassDescriptor : TypeDescriptor3
{
	private readonly string name;

	private readonly bool isGeneric;

	public TypeDescriptor[] Properties;

	public List<FieldSpec> Fields;

	public ClassDescriptor(Type type, TypeDescriptor[] properties, List<FieldSpec> fields)
		: base(type)
	{
		name = TypeNames.FormatType(type);
		Properties = properties;
		Fields = fields;
		isGeneric = TypeNames.HasGenericArguments(type);
	}

	public override ElementKind CreateHandler()
	{
		return ElementKind.Class;
	}

	public bool IsGeneric()
	{
		return isGeneric;
	}

	public override string Name
	{
		get
		{
			return name;
		}
	}
}
