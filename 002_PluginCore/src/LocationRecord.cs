using System;
using System.Xml.Linq;

sealed class LocationRecord : SceneNode {

	readonly string	mBimId;
	readonly Vector3D mPropertyType;
	readonly double mValue;
	readonly string mUnit;

	/// <summary>
	/// Every check throws ArgumentException before any field is set, so a half-built record never
	/// exists.
	/// </summary>
	public LocationRecord(string bimId, Vector3D propertyType, double value, string unit) {

		if (String.IsNullOrWhiteSpace(bimId))
			throw new ArgumentException(StringResolver.Decode(344142403));

		// Only the exact "D" form of the empty Guid (lower-case, hyphenated) is rejected; other
		// spellings of it pass.
		if (bimId == Guid.Empty.ToString())
			throw new ArgumentException(StringResolver.Decode(344142483));

		if (!propertyType.IsFinite())
			throw new ArgumentException(String.Format(StringResolver.Decode(344142763), StringResolver.Decode(344066734), propertyType));

		// Bounds are inclusive: -360 and 360 are accepted, and 360.0001 throws. NaN fails both
		// comparisons and is let through.
		if (value < -360 || value > 360)
			throw new ArgumentException(StringResolver.Decode(344142796));

		if (String.IsNullOrWhiteSpace(unit))
			throw new ArgumentException(StringResolver.Decode(344142521));

		mBimId = bimId;
		mPropertyType = propertyType;
		mValue = value;
		mUnit = unit;
	}

	override public string GetNodeName() {

		return StringResolver.Decode(344066509);
	}

	override public XElement ToXElement() {

		// Starts from the base node so shared attributes stay, then adds the four fields as
		// attributes.
		var xSetStandardMaterialPropertyQuery = base.ToXElement();
		xSetStandardMaterialPropertyQuery.SetAttributeValue(XName.Get(StringResolver.Decode(344066496)), mBimId);
		xSetStandardMaterialPropertyQuery.SetAttributeValue(XName.Get(StringResolver.Decode(344066734)), mPropertyType);
		xSetStandardMaterialPropertyQuery.SetAttributeValue(XName.Get(StringResolver.Decode(344067058)), mValue);
		xSetStandardMaterialPropertyQuery.SetAttributeValue(XName.Get(StringResolver.Decode(344089389)), mUnit);
		return xSetStandardMaterialPropertyQuery;
	}
}
