/*
 * A three-component double vector with value semantics: arithmetic, dot and cross products,
 * lengths and distances, normalization, interpolation, component-wise min and max, swizzled views,
 * and conversion to and from invariant-culture text. Most operations build a fresh vector from the
 * operands' X, Y and Z. Normalize, the CrossInto output and the two-component swizzle setters
 * instead write into existing fields. Because it is a struct, assignment copies all three
 * components, so a mutator changes only the copy it runs on.
 */
#pragma warning disable 1591

using System;

public struct Vector3D
{
    public double X;
    public double Y;
    public double Z;

    /// <summary>
    /// Delimiters Parse hands to string.Split; being static, they are shared by every vector and
    /// are no part of a vector's value.
    /// </summary>
    private static char[] separators;

    /// <summary>
    /// Copies the three components of a packed vector into doubles.
    /// </summary>
    public Vector3D(PackedVector3 v)
    {
        this.X = v.X;
        this.Y = v.Y;
        this.Z = v.Z;
    }
    public Vector3D(double x, double y, double z)
    {
        this.X = x;
        this.Y = y;
        this.Z = z;
    }

    public Vector3D(Vector3D p)
    {
        this.X = p.X;
        this.Y = p.Y;
        this.Z = p.Z;
    }

    public static Vector3D Zero()
    {
        return new Vector3D(0, 0, 0);
    }

    public static Vector3D NegativeInfinity()
    {
        return new Vector3D(double.NegativeInfinity, double.NegativeInfinity, double.NegativeInfinity);
    }

    public static Vector3D PositiveInfinity()
    {
        return new Vector3D(double.PositiveInfinity, double.PositiveInfinity, double.PositiveInfinity);
    }


    public override string ToString()
    {
        // Each component is formatted with the invariant culture, so the decimal point does not
        // change with the current culture, and the three are joined by the same decoded separator
        // string.
        return this.X.ToString(Cultures.Invariant) + ResourceDecoder.GetString(1125790666) + this.Y.ToString(Cultures.Invariant) + ResourceDecoder.GetString(1125790666) + this.Z.ToString(Cultures.Invariant);
    }

    public string ToFormattedString(string format)
    {
        return this.X.ToString(format, Cultures.Invariant) + ResourceDecoder.GetString(1125790666) + this.Y.ToString(format, Cultures.Invariant) + ResourceDecoder.GetString(1125790666) + this.Z.ToString(format, Cultures.Invariant);
    }

    public FloatVector3 ToFloatVector()
    {
        // Narrowing cast: components lose precision, and magnitudes beyond float range become
        // infinities.
        return new FloatVector3((float)this.X, (float)this.Y, (float)this.Z);
    }

    [Swizzle]
    public Vector2D2 XY
    {
        get { return new Vector2D2(this.X, this.Y); }
        // Writes only X and Y, leaving Z untouched.
        set
        {
            this.X = value.X;
            this.Y = value.Y;
        }
    }

    [Swizzle]
    public Vector2D2 XZ
    {
        get { return new Vector2D2(this.X, this.Z); }
        // The pair's second component goes to Z, so assigning (5, 7) sets X = 5 and Z = 7.
        set
        {
            this.X = value.X;
            this.Z = value.Y;
        }
    }

    [Swizzle]
    public Vector2D2 YZ
    {
        get { return new Vector2D2(this.Y, this.Z); }
        set
        {
            this.Y = value.X;
            this.Z = value.Y;
        }
    }

    [Swizzle]
    public Vector2D2 YX
    {
        get { return new Vector2D2(this.Y, this.X); }
        // Mirrors the getter's order: value.X lands in Y and value.Y in X, so assigning (1, 2)
        // gives X = 2, Y = 1.
        set
        {
            this.Y = value.X;
            this.X = value.Y;
        }
    }

    [Swizzle]
    public Vector2D2 ZY
    {
        get { return new Vector2D2(this.Z, this.Y); }
        set
        {
            this.Z = value.X;
            this.Y = value.Y;
        }
    }

    [Swizzle]
    public Vector2D2 ZX
    {
        get { return new Vector2D2(this.Z, this.X); }
        set
        {
            this.Z = value.X;
            this.X = value.Y;
        }
    }

    /// <summary>
    /// Repeated-axis swizzles have only a getter.
    /// </summary>
    [Swizzle]
    public Vector2D2 XX
    {
        get { return new Vector2D2(this.X, this.X); }
    }

    [Swizzle]
    public Vector2D2 YY
    {
        get { return new Vector2D2(this.Y, this.Y); }
    }

    [Swizzle]
    public Vector2D2 ZZ
    {
        get { return new Vector2D2(this.Z, this.Z); }
    }

    [Swizzle]
    public Vector3D XXY
    {
        get { return new Vector3D(this.X, this.X, this.Y); }
    }

    [Swizzle]
    public Vector3D XXZ
    {
        get { return new Vector3D(this.X, this.X, this.Z); }
    }

    [Swizzle]
    public Vector3D XYX
    {
        get { return new Vector3D(this.X, this.Y, this.X); }
    }
    [Swizzle]
    public Vector3D XYY
    {
        get { return new Vector3D(this.X, this.Y, this.Y); }
    }

    [Swizzle]
    public Vector3D XYZ
    {
        get { return new Vector3D(this.X, this.Y, this.Z); }
    }

    [Swizzle]
    public Vector3D XZX
    {
        get { return new Vector3D(this.X, this.Z, this.X); }
    }

    [Swizzle]
    public Vector3D XZY
    {
        get { return new Vector3D(this.X, this.Z, this.Y); }
    }

    [Swizzle]
    public Vector3D XZZ
    {
        get { return new Vector3D(this.X, this.Z, this.Z); }
    }

    [Swizzle]
    public Vector3D YXX
    {
        get { return new Vector3D(this.Y, this.X, this.X); }
    }

    [Swizzle]
    public Vector3D YXY
    {
        get { return new Vector3D(this.Y, this.X, this.Y); }
    }

    [Swizzle]
    public Vector3D YXZ
    {
        get { return new Vector3D(this.Y, this.X, this.Z); }
    }

    [Swizzle]
    public Vector3D YYX
    {
        get { return new Vector3D(this.Y, this.Y, this.X); }
    }

    [Swizzle]
    public Vector3D YYZ
    {
        get { return new Vector3D(this.Y, this.Y, this.Z); }
    }

    [Swizzle]
    public Vector3D YZX
    {
        get { return new Vector3D(this.Y, this.Z, this.X); }
    }

    [Swizzle]
    public Vector3D YZY
    {
        get { return new Vector3D(this.Y, this.Z, this.Y); }
    }

    [Swizzle]
    public Vector3D YZZ
    {
        get { return new Vector3D(this.Y, this.Z, this.Z); }
    }

    [Swizzle]
    public Vector3D ZXX
    {
        get { return new Vector3D(this.Z, this.X, this.X); }
    }

    [Swizzle]
    public Vector3D ZXY
    {
        get { return new Vector3D(this.Z, this.X, this.Y); }
    }

    [Swizzle]
    public Vector3D ZXZ
    {
        get { return new Vector3D(this.Z, this.X, this.Z); }
    }

    [Swizzle]
    public Vector3D ZYX
    {
        get { return new Vector3D(this.Z, this.Y, this.X); }
    }

    [Swizzle]
    public Vector3D ZYY
    {
        get { return new Vector3D(this.Z, this.Y, this.Y); }
    }

    [Swizzle]
    public Vector3D ZYZ
    {
        get { return new Vector3D(this.Z, this.Y, this.Z); }
    }

    [Swizzle]
    public Vector3D ZZX
    {
        get { return new Vector3D(this.Z, this.Z, this.X); }
    }

    [Swizzle]
    public Vector3D ZZY
    {
        get { return new Vector3D(this.Z, this.Z, this.Y); }
    }

    // Vector addition.
    public static Vector3D operator +(Vector3D a, Vector3D b)
    {
        return new Vector3D(a.X + b.X, a.Y + b.Y, a.Z + b.Z);
    }

    // Vector subtraction.
    public static Vector3D operator -(Vector3D a, Vector3D b)
    {
        return new Vector3D(a.X - b.X, a.Y - b.Y, a.Z - b.Z);
    }

    // Unary minus operator.
    public static Vector3D operator -(Vector3D a)
    {
        return new Vector3D(-a.X, -a.Y, -a.Z);
    }

    // Vector addition.
    public static Vector3D operator +(Vector3D a, double b)
    {
        // Adds the scalar to every component, so (1, 2, 3) + 1 gives (2, 3, 4).
        return new Vector3D(a.X + b, a.Y + b, a.Z + b);
    }

    // Vector subtraction.
    public static Vector3D operator -(Vector3D a, double b)
    {
        return new Vector3D(a.X - b, a.Y - b, a.Z - b);
    }

    // Multiplication of vector by number.
    public static Vector3D operator *(Vector3D a, double b)
    {
        return new Vector3D(a.X * b, a.Y * b, a.Z * b);
    }

    // Multiplication of number by vector.
    public static Vector3D operator *(double a, Vector3D b)
    {
        return new Vector3D(b.X * a, b.Y * a, b.Z * a);
    }

    public override bool Equals(object obj)
    {
        // A boxed value of any other type, or null, is never equal.
        if (!(obj is Vector3D))
        {
            return false;
        }
        return this == (Vector3D)obj;
    }

    // Comparison operator.
    public static bool operator ==(Vector3D a, Vector3D b)
    {
        // Exact comparison with no tolerance; a component holding NaN makes the vector unequal
        // even to itself.
        return a.X == b.X
        && a.Y == b.Y
        && a.Z == b.Z;
    }

    // Inequality operator.
    public static bool operator !=(Vector3D a, Vector3D b)
    {
        return a.X != b.X
        || a.Y != b.Y
        || a.Z != b.Z;
    }

    public override int GetHashCode()
    {
        // XORs the three component hashes, so vectors equal under == hash the same.
        return X.GetHashCode() ^ Y.GetHashCode() ^ Z.GetHashCode();
    }

    public double SquaredLength()
    {
        // Avoids the square root, so it is cheaper than Length when only comparing sizes.
        return this.X * this.X + this.Y * this.Y + this.Z * this.Z;
    }

    public double Length()
    {
        return Math.Sqrt(this.X * this.X + this.Y * this.Y + this.Z * this.Z);
    }

    public double SquaredDistanceTo(Vector3D a)
    {
        // For (0, 0, 0) to (1, 2, 2) this gives 9, and DistanceTo gives 3.
        return (a - this).SquaredLength();
    }

    public double DistanceTo(Vector3D a)
    {
        return (a - this).Length();
    }

    // Dot product.
    public double Dot(Vector3D a)
    {
        return (double)this.X * a.X + this.Y * a.Y + this.Z * a.Z;
    }

    // Cross product.
    public static Vector3D Cross(Vector3D a, Vector3D b)
    {
        // Right-handed cross product: Cross((1, 0, 0), (0, 1, 0)) traces to (0, 0, 1).
        return new Vector3D(-a.Z * b.Y + a.Y * b.Z,
            a.Z * b.X - a.X * b.Z,
            -a.Y * b.X + a.X * b.Y);
    }

    /// <summary>
    /// Because a and b arrive as copies, the output may be one of the inputs, as in CrossInto(v, w,
    /// ref v), without the first write corrupting later terms.
    /// </summary>
    public static void CrossInto(Vector3D a, Vector3D b, ref Vector3D vec)
    {

        vec.X = -a.Z * b.Y + a.Y * b.Z;
        vec.Y = a.Z * b.X - a.X * b.Z;
        vec.Z = -a.Y * b.X + a.X * b.Y;
    }

    public static double Dot(Vector3D a, Vector3D b)
    {
        return a.Dot(b);
    }

    // Compute and return the normalized vector
    public static Vector3D Normalized(Vector3D a)
    {
        // A zero-length input divides by zero, giving infinity, and 0 times infinity makes every
        // component NaN.
        double mag = 1.0 / a.Length();
        return new Vector3D(a.X * mag, a.Y * mag, a.Z * mag);
    }

    /// <summary>
    /// Mutates this vector in place and also returns the result: (3, 0, 4) has length 5, so mag is
    /// 0.2 and the vector becomes (0.6, 0, 0.8).
    /// </summary>
    public Vector3D Normalize()
    {
        var mag = 1.0 / Length();
        this.X *= mag;
        this.Y *= mag;
        this.Z *= mag;
        return this;
    }

    public bool AnyComponent(Func<double, bool> f)
    {
        // Short-circuits, so f may not run on Y or Z once an earlier component decides the result.
        return f(this.X) || f(this.Y) || f(this.Z);
    }

    public bool AllComponents(Func<double, bool> f)
    {
        return f(this.X) && f(this.Y) && f(this.Z);
    }

    public static Vector3D Lerp(Vector3D p0, Vector3D p1, double val)
    {
        // val 0 gives p0 and 1 gives p1; 0.25 between (0, 0, 0) and (4, 8, 0) gives (1, 2, 0). val
        // is not clamped, so values outside 0..1 extrapolate.
        return (p0 * (1 - val)) + (p1 * val);
    }


    public static Vector3D Min(Vector3D p0, Vector3D p1)
    {
        // Each axis is chosen independently. Starting from PositiveInfinity, the first Min with
        // any finite point yields that point; Max with NegativeInfinity behaves the same way.
        return new Vector3D(Math.Min(p0.X, p1.X), Math.Min(p0.Y, p1.Y), Math.Min(p0.Z, p1.Z));
    }

    public static Vector3D Max(Vector3D p0, Vector3D p1)
    {
        return new Vector3D(Math.Max(p0.X, p1.X), Math.Max(p0.Y, p1.Y), Math.Max(p0.Z, p1.Z));
    }
    public bool IsFinite()
    {
        // True only when no component is NaN or an infinity, so PositiveInfinity() and
        // NegativeInfinity() both report false.
        return !(double.IsNaN(this.X) || double.IsInfinity(this.X) ||
                (double.IsNaN(this.Y) || double.IsInfinity(this.Y)) ||
               (double.IsNaN(this.Z)) || double.IsInfinity(this.Z));
    }

    public static Vector3D Parse(string s)
    {
        string[] tokens = default(string[]);
        try
        {
            Vector3D parsed = default(Vector3D);
            // Only the first three tokens are read; any extra tokens are ignored.
            tokens = s.Split(separators);
            parsed.X = double.Parse(tokens[0], Cultures.Invariant);
            parsed.Y = double.Parse(tokens[1], Cultures.Invariant);
            parsed.Z = double.Parse(tokens[2], Cultures.Invariant);
            return parsed;
        }
        catch
        {
        }
        // Any failure above, such as null input, fewer than three tokens or an unparsable number,
        // is caught and reported as this single ArgumentException. The message embeds the input
        // text.
        throw new ArgumentException(ResourceDecoder.GetString(1125822106) + s + ResourceDecoder.GetString(1125822015));
    }
}
