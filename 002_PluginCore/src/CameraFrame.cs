/*
 * Holds three vectors in a fixed order, checked when the frame is built, and hands them back
 * through accessors.
 */
using System;

internal struct CameraFrame
{
    private Vector3D first;
    private Vector3D second;
    private Vector3D third;

    public CameraFrame(Vector3D a, Vector3D b, Vector3D c)
    {
        // All three vectors must be finite. Only b and c must also be longer than 0.001.
        if (!a.IsFinite() || !b.IsFinite() || !c.IsFinite())
        {
            throw new ArgumentException(string.Format("Invalid frame vectors: {0}, {1}, {2}", a, b, c));
        }
        if (c.Length() <= 0.001 || b.Length() <= 0.001)
        {
            throw new ArgumentException(string.Format("Degenerate frame vectors: {0}, {1}", b, c));
        }
        first = a;
        second = b;
        third = c;
    }

    public Vector3D FirstVertex()
    {
        return first;
    }

    public Vector3D SecondVertex()
    {
        return second;
    }

    public Vector3D ThirdVertex()
    {
        return third;
    }

    /// <summary>
    /// The unit X, Y and Z axes each have length 1, so they pass the constructor's 0.001 length
    /// check.
    /// </summary>
    public static CameraFrame Identity()
    {
        return new CameraFrame(new Vector3D(1d, 0d, 0d), new Vector3D(0d, 1d, 0d), new Vector3D(0d, 0d, 1d));
    }

    /// <summary>
    /// Only finiteness is rechecked here; the length rule applied by the constructor is not
    /// repeated.
    /// </summary>
    public bool IsValid()
    {
        if (FirstVertex().IsFinite())
        {
            if (SecondVertex().IsFinite())
            {
                return ThirdVertex().IsFinite();
            }
        }
        return false;
    }

    public override string ToString()
    {
        // With the identity frame, each vector's own formatting is placed inside "(...; ...; ...)"
        // in first, second, third order.
        return string.Format("({0}; {1}; {2})", FirstVertex(), SecondVertex(), ThirdVertex());
    }
}
