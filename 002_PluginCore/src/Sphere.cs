/*
 * Tests whether a sphere meets a line segment or an axis-aligned box; the box test converts the
 * float center to a double vector and works in doubles.
 */
using System;

internal struct Sphere
{
    public FloatVector3 center;
    public float radius;

    public bool IntersectsSegment(FloatVector3 a, FloatVector3 b)
    {
        var m = center - a;

        // nearestDistance is the distance along the segment direction to the point nearest the
        // center, and lineDistanceSquared the squared distance from the center to the infinite line.
        var nearestDistance = m.Dot(FloatVector3.Normalized(b - a));
        var lineDistanceSquared = m.Dot(m) - (nearestDistance*nearestDistance);

        var delta = radius * radius - lineDistanceSquared;

        if (delta < 0)
        {
            //no collision
            return false;
        }

        var sd = (float)Math.Sqrt(delta);
        var t1 = nearestDistance - sd;  //par1
        var t2 = nearestDistance + sd;  //par2

        // t1 and t2 are where the line enters and leaves the sphere, measured from a, and the test
        // asks whether that span overlaps 0 to the segment length. Example: center at the origin,
        // radius 1, a (-5,0,0) and b (5,0,0) give t1 4, t2 6 and length 10, so the result is true.
        return t1 < a.Distance(b) && t2 > 0;
    }

    public bool IntersectsBox(Bounds3D a)
    {
        Vector3D ba;

        var minPoint = a.Min;
        var maxPoint = a.Max;
        var r = radius;
        var Sphere_c = center.ToDoubleVector3();

        ba = Sphere_c;

        Func<double, double> condition_test = bounds => bounds * bounds;


        // Starts from r squared and subtracts the squared gap on each axis where the center lies
        // outside the box; a center inside the box subtracts nothing. The strict test at the end
        // counts exact touching as no hit.
        double dist = r * r;

        if (ba.X < minPoint.X)
            dist -= condition_test(ba.X - minPoint.X);

        else if (ba.X > maxPoint.X)
            dist -= condition_test(ba.X - maxPoint.X);


        if (ba.Y < minPoint.Y)
            dist -= condition_test(ba.Y - minPoint.Y);

        else if (ba.Y > maxPoint.Y)
            dist -= condition_test(ba.Y - maxPoint.Y);


        if (ba.Z < minPoint.Z)
            dist -= condition_test(ba.Z - minPoint.Z);

        else if (ba.Z > maxPoint.Z)
            dist -= condition_test(ba.Z - maxPoint.Z);


        return dist > 0d;

    }
}
