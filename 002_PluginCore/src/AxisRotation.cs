/*
 * Holds a rotation as an origin point, an axis direction and an angle. These are checked once in
 * the constructor and then written as three attributes on top of the element that
 * SceneNode.ToXElement produces.
 */
using System;
using System.Xml.Linq;

internal sealed class AxisRotation : SceneNode
{
	private readonly Vector3D origin;

	private readonly Vector3D axis;

	private readonly double angle;

	public AxisRotation(Vector3D origin, Vector3D axis, double angle)
	{
		// Construction goes ahead only when origin is finite.
		if (!origin.IsFinite())
		{
			throw new ArgumentException(string.Format(StringResolver.Decode(344142763), StringResolver.Decode(344067034), origin));
		}
		// Axis must be finite and nonzero; a negative component is allowed.
		if (!axis.IsFinite() || axis == Vector3D.Zero())
		{
			throw new ArgumentException(string.Format(StringResolver.Decode(344142763), StringResolver.Decode(344067013), axis));
		}
		// Both bounds are inclusive, so -360 and 360 pass while 360.5 throws. The angle is stored
		// as given, with no normalising.
		if (angle < -360d || angle > 360d)
		{
			throw new ArgumentException(StringResolver.Decode(344142796));
		}
		this.origin = origin;
		this.axis = axis;
		this.angle = angle;
	}

	private bool HasNegativeComponent(Vector3D vector)
	{
		return vector.X < 0d || vector.Y < 0d || vector.Z < 0d;
	}

	public override string GetNodeName()
	{
		return StringResolver.Decode(344142828);
	}

	public override XElement ToXElement()
	{
		XElement element = base.ToXElement();
		element.SetAttributeValue(StringResolver.Decode(344067034), origin);
		element.SetAttributeValue(StringResolver.Decode(344067013), axis);
		element.SetAttributeValue(StringResolver.Decode(344067058), angle);
		return element;
	}
}
