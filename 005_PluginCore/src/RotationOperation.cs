/*
 * Tree node for a rotation about an axis through an origin point, checked once in the constructor
 * and serialized as XML attributes. An invalid origin or axis raises ArgumentException with the
 * offending value formatted into the message, and the angle must lie between -360 and 360.
 */
using System;
using System.Xml.Linq;

internal sealed class RotationOperation : TreeNode
{
    private readonly Point3D origin;
    private readonly Point3D axis;
    private readonly double angle;

    public RotationOperation(Point3D origin, Point3D axis, double angle)
    {
        if (!origin.dsy())
        {
            throw new ArgumentException(string.Format(StringTable.cxg(-417569771), StringTable.cxg(-417506204), origin));
        }
        // The axis must be valid and differ from Point3D.dqu(); so
        // (0, 1, 0) and (0, -1, 0) both pass.
        if (!axis.dsy() || axis == Point3D.dqu())
        {
            throw new ArgumentException(string.Format(StringTable.cxg(-417569771), StringTable.cxg(-417506181), axis));
        }
        // The bounds are inclusive, so 360 and -360 are accepted while 360.5 throws.
        if (angle < -360d || angle > 360d)
        {
            throw new ArgumentException(StringTable.cxg(-417569678));
        }
        this.origin = origin;
        this.axis = axis;
        this.angle = angle;
    }

    private bool HasNegativeComponent(Point3D point)
    {
        return point.X < 0d || point.Y < 0d || point.Z < 0d;
    }

    public override string __n87147915ccef93ea914a3889()
    {
        return StringTable.cxg(-417569710);
    }

    public override XElement ToXml()
    {
        // Extends the base element, and the origin and axis attribute names use the same table
        // keys as the constructor's error messages.
        XElement element = base.ToXml();
        element.SetAttributeValue(StringTable.cxg(-417506204), origin);
        element.SetAttributeValue(StringTable.cxg(-417506181), axis);
        element.SetAttributeValue(StringTable.cxg(-417506228), angle);
        return element;
    }
}
