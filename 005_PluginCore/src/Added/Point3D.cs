using System;
using System.Globalization;

/// <summary>
/// A point or vector in model space (double X, Y, Z), as the export pipeline, the rotation and the
/// 3x3 matrix use it. It is the same thing as 002's Vector32 and has its member names (Zero, Parse,
/// Format, Length, Dot, IsNonFinite); once Vector32 is built, this file gives way to
/// "global using Point3D = Vector32;".
/// </summary>
public struct Point3D : IEquatable<Point3D>
{
    public double X;
    public double Y;
    public double Z;

    public Point3D(double x, double y, double z)
    {
        X = x;
        Y = y;
        Z = z;
    }

    public static Point3D Zero() { return new Point3D(0d, 0d, 0d); }

    /// <summary>Reads three numbers (invariant culture) separated by ',', ';' or blanks.</summary>
    public static Point3D Parse(string text)
    {
        string[] parts = text.Split(new[] { ',', ';', ' ' }, StringSplitOptions.RemoveEmptyEntries);
        if (parts.Length != 3)
            throw new FormatException(text);
        return new Point3D(double.Parse(parts[0], CultureInfo.InvariantCulture),
            double.Parse(parts[1], CultureInfo.InvariantCulture),
            double.Parse(parts[2], CultureInfo.InvariantCulture));
    }

    public bool IsNonFinite()
    {
        return double.IsNaN(X) || double.IsInfinity(X) || double.IsNaN(Y) || double.IsInfinity(Y)
            || double.IsNaN(Z) || double.IsInfinity(Z);
    }

    public double Length() { return Math.Sqrt(Dot(this)); }

    public double Dot(Point3D other) { return X * other.X + Y * other.Y + Z * other.Z; }

    public string Format(string format)
    {
        return X.ToString(format, CultureInfo.InvariantCulture) + "," + Y.ToString(format, CultureInfo.InvariantCulture)
            + "," + Z.ToString(format, CultureInfo.InvariantCulture);
    }

    public override string ToString()
    {
        return X.ToString(CultureInfo.InvariantCulture) + "," + Y.ToString(CultureInfo.InvariantCulture) + ","
            + Z.ToString(CultureInfo.InvariantCulture);
    }

    public static Point3D operator +(Point3D a, Point3D b) { return new Point3D(a.X + b.X, a.Y + b.Y, a.Z + b.Z); }
    public static Point3D operator -(Point3D a, Point3D b) { return new Point3D(a.X - b.X, a.Y - b.Y, a.Z - b.Z); }
    public static Point3D operator -(Point3D a) { return new Point3D(-a.X, -a.Y, -a.Z); }
    public static Point3D operator *(Point3D a, double s) { return new Point3D(a.X * s, a.Y * s, a.Z * s); }
    public static Point3D operator *(double s, Point3D a) { return a * s; }
    public static bool operator ==(Point3D a, Point3D b) { return a.Equals(b); }
    public static bool operator !=(Point3D a, Point3D b) { return !a.Equals(b); }

    public bool Equals(Point3D other) { return X == other.X && Y == other.Y && Z == other.Z; }
    public override bool Equals(object obj) { return obj is Point3D p && Equals(p); }
    public override int GetHashCode() { return X.GetHashCode() ^ (Y.GetHashCode() * 397) ^ (Z.GetHashCode() * 7919); }
}
