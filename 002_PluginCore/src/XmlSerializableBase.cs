/*
 * Describes an item by an origin, two axis vectors, UV bounds, an optional elevation and a list of
 * range entries, and writes it as a "mod" XML element. ToUv projects points onto the axes,
 * ApplyScale rescales the axes, normal, bounds and entry offsets once, and ToXml writes text
 * fields, vectors and one child element per entry. ToUv and ToXml read the fields as they stand,
 * so their output depends on whether ApplyScale has run.
 */
using Autodesk.Revit.DB;
using System.Xml.Linq;
using System;
using System.Globalization;
using System.Collections.Generic;

public class XmlSerializableBase : FileNode
{
	/// <summary>
	/// Set after ApplyScale has run, so later calls do not scale again.
	/// </summary>
	private bool isScaled;

	public bool IsClosed;

	public bool IsLocked;

	public string Reference;

	public string Description;

	public string Category;

	protected Autodesk.Revit.DB.BoundingBoxUV UvBounds;

	public Autodesk.Revit.DB.XYZ AxisU;

	public Autodesk.Revit.DB.XYZ AxisV;

	public Autodesk.Revit.DB.XYZ Origin;

	public System.Nullable<double> Elevation;

	public string Label;

	public string Code;

	public string Comment;

	public string Remarks;

	/// <summary>
	/// Stays null unless the eight-argument constructor is used, and ApplyScale skips it when null.
	/// </summary>
	private XYZ normal;

	/// <summary>
	/// Factor used by ApplyScale; the default of 1 leaves every value unchanged.
	/// </summary>
	public int Scale = 1;

	public System.Collections.Generic.List<UvEntry> Entries;

	public XmlSerializableBase(string name, string label, Autodesk.Revit.DB.BoundingBoxUV uvBounds, Autodesk.Revit.DB.XYZ origin, Autodesk.Revit.DB.XYZ axisU, Autodesk.Revit.DB.XYZ axisV, System.Nullable<double> elevation) : base(name)
	{
		UvBounds = uvBounds;
		Origin = origin;
		AxisU = axisU;
		AxisV = axisV;
		Elevation = elevation;
		Label = label;
		Entries = new List<UvEntry>();
	}

	public XmlSerializableBase(string name, string label, Autodesk.Revit.DB.BoundingBoxUV uvBounds, Autodesk.Revit.DB.XYZ origin, Autodesk.Revit.DB.XYZ axisU, Autodesk.Revit.DB.XYZ axisV, System.Nullable<double> elevation, Autodesk.Revit.DB.XYZ normalVector) : this(name, label, uvBounds, origin, axisU, axisV, elevation)
	{
		SetNormal(normalVector);
	}

	public override string GetTagName() => "mod";

	public bool IsScaled()
	{
		return isScaled;
	}

	private void SetScaled(bool scaled)
	{
		isScaled = scaled;
	}

	public Autodesk.Revit.DB.XYZ Normal()
	{
		return normal;
	}

	private void SetNormal(Autodesk.Revit.DB.XYZ normalVector)
	{
		normal = normalVector;
	}

	public Autodesk.Revit.DB.BoundingBoxUV GetUvBounds()
	{
		return UvBounds;
	}

	public Double2 ToUv(Autodesk.Revit.DB.XYZ point)
	{
		// The point passes through UnitConversion.FeetToMeters and is reordered to (Y, Z, X)
		// before Origin is subtracted, so Origin must be in that converted frame.
		Autodesk.Revit.DB.XYZ local = UnitConversion.FeetToMeters(point);
		local = new Autodesk.Revit.DB.XYZ(local.Y, local.Z, local.X);
		local -= Origin;
		// Dividing each dot product by the axis's squared length gives coordinates in multiples of
		// that axis: with AxisU (2,0,0) and local (4,0,0), u = 8 / 4 = 2.
		return new Double2(AxisU.DotProduct(local) / AxisU.DotProduct(AxisU), AxisV.DotProduct(local) / AxisV.DotProduct(AxisV));
	}

	public void ApplyScale()
	{
		if (IsScaled())
		{
			return;
		}
		// Multiplying an axis by s divides ToUv's result for it by s, so bounds and offsets are
		// divided by s to match: with Scale 2, the u of 2 above becomes 16 / 16 = 1.
		AxisU *= Scale;
		AxisV *= Scale;
		if (Normal() != null)
		{
			SetNormal((Normal() / Scale));
		}
		UvBounds = new Autodesk.Revit.DB.BoundingBoxUV(UvBounds.Min.U / Scale, UvBounds.Min.V / Scale, UvBounds.Max.U / Scale, UvBounds.Max.V / Scale);
		foreach (UvEntry entry in Entries)
		{
			entry.OffsetU = entry.OffsetU / Scale;
			entry.OffsetV = entry.OffsetV / Scale;
		}
		SetScaled(true);
	}

	public override System.Xml.Linq.XElement ToXml(Vector3D shift)
	{
		XElement element = base.ToXml(shift);
		element.SetAttributeValue("par_kind", TextSanitizer.Sanitize(Reference, StringResolver.Decode(344074151)));
		element.SetAttributeValue("pky_displayunit", TextSanitizer.Sanitize(Description, StringResolver.Decode(344074151)));
		element.SetAttributeValue("lib_library", TextSanitizer.Sanitize(Category, StringResolver.Decode(344074151)));
		element.SetAttributeValue(StringResolver.Decode(344093472), TextSanitizer.Sanitize(Label, StringResolver.Decode(344074151)));
		element.SetAttributeValue("xpa_displayvalue", TextSanitizer.Sanitize(Code, StringResolver.Decode(344074151)));
		element.SetAttributeValue("xsa_displayvalue", TextSanitizer.Sanitize(Comment, StringResolver.Decode(344074151)));
		// Only the written position is shifted, and Origin itself keeps its value.
		Autodesk.Revit.DB.XYZ position = Origin + ConversionExtensions.ToXYZ(shift);
		// Each vector is written as "x, y, z" with eight decimals in the invariant culture, so the
		// decimal separator is a period on every locale.
		element.SetAttributeValue("xc_vector", string.Format("{0}, {1}, {2}",
			AxisU.X.ToString("F8", System.Globalization.CultureInfo.InvariantCulture),
			AxisU.Y.ToString("F8", System.Globalization.CultureInfo.InvariantCulture),
			AxisU.Z.ToString("F8", System.Globalization.CultureInfo.InvariantCulture)));
		element.SetAttributeValue("yc_vector", string.Format("{0}, {1}, {2}",
			AxisV.X.ToString("F8", System.Globalization.CultureInfo.InvariantCulture),
			AxisV.Y.ToString("F8", System.Globalization.CultureInfo.InvariantCulture),
			AxisV.Z.ToString("F8", System.Globalization.CultureInfo.InvariantCulture)));
		element.SetAttributeValue("xyz_vector", string.Format("{0}, {1}, {2}",
			position.X.ToString("F8", System.Globalization.CultureInfo.InvariantCulture),
			position.Y.ToString("F8", System.Globalization.CultureInfo.InvariantCulture),
			position.Z.ToString("F8", System.Globalization.CultureInfo.InvariantCulture)));
		if (Elevation.HasValue)
		{
			// Only the Y component of shift is added to the elevation.
			double offsetValue = Elevation.Value + shift.Y;
			element.SetAttributeValue("offset", offsetValue.ToString(System.Globalization.CultureInfo.InvariantCulture));
		}
		element.SetAttributeValue("fixed", IsClosed.ToString());
		if (!string.IsNullOrWhiteSpace(Remarks))
		{
			element.SetAttributeValue("additionalinfo", Remarks);
		}
		// Each entry becomes a parameterrange child with OffsetU as xa_min and OffsetV as xa_max,
		// and the note attribute is written only when Note is not null.
		foreach (UvEntry entry in Entries)
		{
			System.Xml.Linq.XElement range = new System.Xml.Linq.XElement("parameterrange");
			range.SetAttributeValue("xa_min", entry.OffsetU);
			range.SetAttributeValue("xa_max", entry.OffsetV);
			range.SetAttributeValue(StringResolver.Decode(344093472), entry.Label);
			if (entry.Note != null)
			{
				range.SetAttributeValue("xamat_current", TextSanitizer.Sanitize(entry.Note, StringResolver.Decode(344074151)));
			}
			element.Add(range);
		}
		return element;
	}

	/// <summary>
	/// One range, whose offsets ApplyScale divides by Scale and ToXml writes as a min and max pair.
	/// </summary>
	public sealed class UvEntry
	{
		public double OffsetU;

		public double OffsetV;

		public string Label;

		public string Note;
	}
}
