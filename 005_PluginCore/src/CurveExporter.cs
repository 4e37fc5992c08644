/*
 * Writes door plan outlines to an XML file. Each door instance shown in the view gets an id from
 * levelContainer and a plan view on its level. Its bound line and arc symbol curves are then
 * placed by the instance transform, shifted by baseVector and turned into 2D by ConvertLine and
 * ConvertArc. CurveSet only carries the curves from the geometry step to the writing step, and an
 * error on one door is caught so the remaining doors still export.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Autodesk.Revit.DB;

public sealed class CurveExporter
{
	/// <summary>
	/// Returns null when no door was written, else the file name saved in tempFolder.
	/// damagedChildren counts doors whose id lookup or XML writing threw, not those skipped for
	/// other reasons.
	/// </summary>
	public static ExportResult4 ExportCurves(Document document, string tempFolder, ElementIdMap levelContainer, View view, Point3D baseVector, out int damagedChildren)
	{
		damagedChildren = 0;
		List<FamilyInstance> list = (from instance in new FilteredElementCollector(document, view.Id).OfCategory(BuiltInCategory.OST_Doors).WhereElementIsNotElementType().ToElements().OfType<FamilyInstance>()
		where instance.Invisible == false
		select instance).ToList<FamilyInstance>();
		XElement xelement = new XElement(StringTable.cxg(-417505481));
		List<View> list2 = Encryptor.hia(document, new ViewType?(ViewType.FloorPlan));
		foreach (FamilyInstance familyInstance in list)
		{
			try
			{
				int num;
				// Doors the map gives no id for are skipped without counting; num becomes the id
				// attribute written below.
				if (levelContainer.TryGetId(familyInstance, out num, false))
				{
					CurveExporter.CurveSet curveSet;
					try
					{
						// Geometry is read through the first plan view on the door's level, so
						// view-specific geometry is taken; a door with no such view is skipped.
						View view2 = (from planView in list2
						where planView.GenLevel.Id.IntegerValue == familyInstance.LevelId.IntegerValue
						select planView).FirstOrDefault<View>();
						if (view2 == null)
						{
							continue;
						}
						Options opt = new Options();
						opt.IncludeNonVisibleObjects = false;
						opt.ComputeReferences = false;
						opt.View = view2;
						GeometryElement geometry = familyInstance.get_Geometry(opt);
						List<Curve> list3 = new List<Curve>();
						foreach (GeometryObject geometryObject in geometry)
						{
							if (!(geometryObject is GeometryInstance))
							{
								continue;
							}
							// Only bound curves are kept, since unbound ones have no end points to
							// convert; other geometry objects in the symbol are dropped.
							List<Curve> collection = (from symbolObject in (geometryObject as GeometryInstance).SymbolGeometry.Where(delegate(GeometryObject candidate)
							{
								GeometryObject obj = candidate;
								Curve candidateCurve = obj as Curve;
								if (candidateCurve != null)
								{
									GeometryObject obj2 = candidate;
									Curve boundCurve = obj2 as Curve;
									return boundCurve.IsBound;
								}
								return false;
							})
							select (Curve)symbolObject).ToList<Curve>();
							list3.AddRange(collection);
						}

						if (list3.Count<Curve>() < 1)
						{
							continue;
						}
						CurveExporter.CurveSet curveSet2 = new CurveExporter.CurveSet();
						curveSet2.Curves = list3;
						curveSet = curveSet2;
					}
					catch
					{
						continue;
					}
					if (curveSet != null)
					{
						try
						{
							BoundingBoxXYZ boundingBox = familyInstance.get_BoundingBox(null);
							XElement xelement2 = new XElement(StringTable.cxg(-417516715));
							xelement2.Add(new XAttribute(StringTable.cxg(-417505506), num));
							xelement2.Add(new XAttribute(StringTable.cxg(-417505666), familyInstance.UniqueId));
							// Heights are the bounding box bottom and top in metres minus
							// baseVector.Y, e.g. a converted bottom of 3.0 with Y 1.0 is written
							// as 2.0.
							xelement2.Add(new XAttribute(StringTable.cxg(-417516370), (UnitConverter.FeetToMetres(boundingBox.Min.Z) - baseVector.Y).ToString(StringTable.cxg(-417516654), UnitConverter.InvariantNumberFormat)));
							xelement2.Add(new XAttribute(StringTable.cxg(-417516354), (UnitConverter.FeetToMetres(boundingBox.Max.Z) - baseVector.Y).ToString(StringTable.cxg(-417516654), UnitConverter.InvariantNumberFormat)));
							Transform transform = familyInstance.GetTransform();
							// The plan offset takes baseVector.Z as x and baseVector.X as y, in
							// the order both converters add it.
							Double2 offsetPoint = new Double2(baseVector.Z, baseVector.X);
							XElement xelement3 = new XElement(StringTable.cxg(-417516402));
							foreach (Curve curve in curveSet.Curves)
							{
								Line line = curve as Line;
								if (line != null)
								{
									SegmentRecord o = CurveExporter.ConvertLine(line, transform, offsetPoint);
									xelement3.Add(o.ToXml(false));
								}
								else
								{
									Arc arc = curve as Arc;
									if (arc == null)
									{
										// Curves that are neither Line nor Arc are left out
										// without counting as damage.
										continue;
									}
									ArcCurveData o2 = CurveExporter.ConvertArc(arc, transform, offsetPoint);
									xelement3.Add(o2.ToXml(false));
								}
							}
							xelement2.Add(xelement3);
							xelement.Add(xelement2);
							continue;
						}
						catch
						{
							damagedChildren++;
							continue;
						}
					}
					continue;
				}
				continue;
			}
			catch
			{
				damagedChildren++;
				continue;
			}
		}
		if (!xelement.Elements().Any<XElement>())
		{
			return null;
		}
		XDocument xdocument = new XDocument();
		XElement xelement4 = new XElement(StringTable.cxg(-417516386));
		xelement4.SetAttributeValue(StringTable.cxg(-417516397), StringTable.cxg(-417505957));
		xelement4.SetAttributeValue(StringTable.cxg(-417506032), StringTable.cxg(-417516319));
		xdocument.Add(xelement4);
		xelement4.Add(xelement);
		string text = StringTable.cxg(-417516299);
		xdocument.Save(Path.Combine(tempFolder, text));
		return new ExportResult4(text);
	}

	/// <summary>
	/// Same mapping as ConvertLine with the centre carried along; a downward normal swaps the end
	/// points so start to end runs counterclockwise about +Z.
	/// </summary>
	private static ArcCurveData ConvertArc(Arc arc, Transform transform, Double2 offsetPoint)
	{
		XYZ xyz = arc.Center;
		XYZ xyz2 = arc.GetEndPoint(0);
		XYZ xyz3 = arc.GetEndPoint(1);
		if (arc.Normal.Z < 0.0)
		{
			XYZ xyz4 = xyz3;
			xyz3 = xyz2;
			xyz2 = xyz4;
		}
		xyz2 = UnitConverter.FeetToMetres(transform.OfPoint(xyz2));
		xyz3 = UnitConverter.FeetToMetres(transform.OfPoint(xyz3));
		xyz = UnitConverter.FeetToMetres(transform.OfPoint(xyz));
		Double2 center = new Double2(xyz.X, xyz.Y) + offsetPoint;
		Double2 start = new Double2(xyz2.X, xyz2.Y) + offsetPoint;
		Double2 end = new Double2(xyz3.X, xyz3.Y) + offsetPoint;
		return new ArcCurveData(new Double2(start.Y, -start.X), new Double2(end.Y, -end.X), new Double2(center.Y, -center.X), 0, 0, default(uint?));
	}

	private static SegmentRecord ConvertLine(Line line, Transform transform, Double2 offsetPoint)
	{
		XYZ xyz = line.GetEndPoint(0);
		XYZ xyz2 = line.GetEndPoint(1);
		xyz = UnitConverter.FeetToMetres(transform.OfPoint(xyz));
		xyz2 = UnitConverter.FeetToMetres(transform.OfPoint(xyz2));
		Double2 start = new Double2(xyz.X, xyz.Y) + offsetPoint;
		Double2 end = new Double2(xyz2.X, xyz2.Y) + offsetPoint;
		// Transformed points are taken in metres, the offset is added, then (x, y) becomes (y,
		// -x): a point at (2, 3) with offset (1, 0) gives (3, 3) and is written as (3, -3).
		return new SegmentRecord(new Double2(start.Y, -start.X), new Double2(end.Y, -end.X), 0, 0, default(uint?));
	}

	public sealed class CurveSet
	{
		internal List<Curve> Curves;
	}
}
