using System;

/// <summary>
/// A 4×4 transform for row vectors: a point (x, y, z, 1) is multiplied on the left, so the
/// translation sits in M41..M43 and a * b applies a first, then b.
/// </summary>
public sealed class AngleMath
{
    public double M11, M12, M13, M14;
    public double M21, M22, M23, M24;
    public double M31, M32, M33, M34;
    public double M41, M42, M43, M44;

    public static AngleMath Identity()
    {
        return new AngleMath { M11 = 1d, M22 = 1d, M33 = 1d, M44 = 1d };
    }

    public static AngleMath Translate(double x, double y, double z)
    {
        AngleMath m = Identity();
        m.M41 = x;
        m.M42 = y;
        m.M43 = z;
        return m;
    }

    public static AngleMath Translate(Vector3D offset)
    {
        return Translate(offset.X, offset.Y, offset.Z);
    }

    public static AngleMath Translation(Vector3D offset)
    {
        return Translate(offset);
    }

    public static AngleMath Scale(double x, double y, double z)
    {
        return new AngleMath { M11 = x, M22 = y, M33 = z, M44 = 1d };
    }

    /// <summary>
    /// Turns by angle radians about the Z axis, counter-clockwise in the XY plane.
    /// </summary>
    public static AngleMath Rotate(double angle)
    {
        double c = Math.Cos(angle), s = Math.Sin(angle);
        AngleMath m = Identity();
        m.M11 = c;
        m.M12 = s;
        m.M21 = -s;
        m.M22 = c;
        return m;
    }

    /// <summary>
    /// Turns by angle radians about the vertical Y axis, which carries plan points written as
    /// (x, 0, y); the X axis turns towards -Z.
    /// </summary>
    public static AngleMath RotateAboutY(double angle)
    {
        double c = Math.Cos(angle), s = Math.Sin(angle);
        AngleMath m = Identity();
        m.M11 = c;
        m.M13 = -s;
        m.M31 = s;
        m.M33 = c;
        return m;
    }

    public static AngleMath operator *(AngleMath a, AngleMath b)
    {
        return new AngleMath
        {
            M11 = a.M11 * b.M11 + a.M12 * b.M21 + a.M13 * b.M31 + a.M14 * b.M41,
            M12 = a.M11 * b.M12 + a.M12 * b.M22 + a.M13 * b.M32 + a.M14 * b.M42,
            M13 = a.M11 * b.M13 + a.M12 * b.M23 + a.M13 * b.M33 + a.M14 * b.M43,
            M14 = a.M11 * b.M14 + a.M12 * b.M24 + a.M13 * b.M34 + a.M14 * b.M44,
            M21 = a.M21 * b.M11 + a.M22 * b.M21 + a.M23 * b.M31 + a.M24 * b.M41,
            M22 = a.M21 * b.M12 + a.M22 * b.M22 + a.M23 * b.M32 + a.M24 * b.M42,
            M23 = a.M21 * b.M13 + a.M22 * b.M23 + a.M23 * b.M33 + a.M24 * b.M43,
            M24 = a.M21 * b.M14 + a.M22 * b.M24 + a.M23 * b.M34 + a.M24 * b.M44,
            M31 = a.M31 * b.M11 + a.M32 * b.M21 + a.M33 * b.M31 + a.M34 * b.M41,
            M32 = a.M31 * b.M12 + a.M32 * b.M22 + a.M33 * b.M32 + a.M34 * b.M42,
            M33 = a.M31 * b.M13 + a.M32 * b.M23 + a.M33 * b.M33 + a.M34 * b.M43,
            M34 = a.M31 * b.M14 + a.M32 * b.M24 + a.M33 * b.M34 + a.M34 * b.M44,
            M41 = a.M41 * b.M11 + a.M42 * b.M21 + a.M43 * b.M31 + a.M44 * b.M41,
            M42 = a.M41 * b.M12 + a.M42 * b.M22 + a.M43 * b.M32 + a.M44 * b.M42,
            M43 = a.M41 * b.M13 + a.M42 * b.M23 + a.M43 * b.M33 + a.M44 * b.M43,
            M44 = a.M41 * b.M14 + a.M42 * b.M24 + a.M43 * b.M34 + a.M44 * b.M44,
        };
    }

    /// <summary>
    /// The point p moved by this transform (w = 1; the result is divided by its w when that is
    /// not 1).
    /// </summary>
    public Vector3D Transform(Vector3D p)
    {
        double x = p.X * M11 + p.Y * M21 + p.Z * M31 + M41;
        double y = p.X * M12 + p.Y * M22 + p.Z * M32 + M42;
        double z = p.X * M13 + p.Y * M23 + p.Z * M33 + M43;
        double w = p.X * M14 + p.Y * M24 + p.Z * M34 + M44;
        return w == 1d || w == 0d ? new Vector3D(x, y, z) : new Vector3D(x / w, y / w, z / w);
    }

    public Vector3D Apply(Vector3D p)
    {
        return Transform(p);
    }

    public Vector3D TransformPoint(Vector3D p)
    {
        return Transform(p);
    }

    /// <summary>
    /// The rotation that turns the direction onto the +Z axis (about the axis perpendicular to
    /// both); a direction along -Z is turned half way round the X axis.
    /// </summary>
    public static AngleMath RotationOntoZ(Vector3D direction)
    {
        Vector3D d = Vector3D.Normalized(direction);
        Vector3D z = new Vector3D(0d, 0d, 1d);
        double c = Vector3D.Dot(d, z);
        Vector3D k = Vector3D.Cross(d, z);
        double s = k.Length();
        if (s < 1e-12)
            return c > 0 ? Identity() : Scale(1d, -1d, -1d);
        k = Vector3D.Normalized(k);
        double t = 1d - c;
        // Rodrigues' rotation about the unit axis k, written for row vectors (the transpose of
        // the column form).
        AngleMath m = Identity();
        m.M11 = t * k.X * k.X + c; m.M21 = t * k.X * k.Y - s * k.Z; m.M31 = t * k.X * k.Z + s * k.Y;
        m.M12 = t * k.X * k.Y + s * k.Z; m.M22 = t * k.Y * k.Y + c; m.M32 = t * k.Y * k.Z - s * k.X;
        m.M13 = t * k.X * k.Z - s * k.Y; m.M23 = t * k.Y * k.Z + s * k.X; m.M33 = t * k.Z * k.Z + c;
        return m;
    }

    /// <summary>
    /// The inverse of a rigid transform (a rotation and a translation): the transposed rotation,
    /// and the translation turned back and negated.
    /// </summary>
    public static AngleMath InvertRigid(AngleMath m)
    {
        AngleMath r = new AngleMath
        {
            M11 = m.M11, M12 = m.M21, M13 = m.M31,
            M21 = m.M12, M22 = m.M22, M23 = m.M32,
            M31 = m.M13, M32 = m.M23, M33 = m.M33,
            M44 = 1d,
        };
        r.M41 = -(m.M41 * r.M11 + m.M42 * r.M21 + m.M43 * r.M31);
        r.M42 = -(m.M41 * r.M12 + m.M42 * r.M22 + m.M43 * r.M32);
        r.M43 = -(m.M41 * r.M13 + m.M42 * r.M23 + m.M43 * r.M33);
        return r;
    }
}
