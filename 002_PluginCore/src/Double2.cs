using System;
using System.Linq;
using System.Xml.Linq;
using System.Xml.Schema;

/// <summary>
/// class describing an point in 2dspace. created out of laziness.
/// </summary>
public struct Double2 : IComparable<Double2>
{
    /// <summary>
    /// x value
    /// </summary>
    public double X;

    /// <summary>
    /// y value
    /// </summary>
    public double Y;

    /// <summary>
    /// constructor
    /// </summary>
    /// <param name="x"></param>
    /// <param name="y"></param>
    public Double2(double x, double y)
    {
        // Plain 2D value type used both as a position and as a vector; all operators work per
        // component.
        X = x;
        Y = y;
    }

    /// <summary>
    /// constructor
    /// </summary>
    /// <param name="new_point"></param>
    public Double2(Double2 new_point)
    {
        X = new_point.X;
        Y = new_point.Y;
    }

    /// <summary>
    /// simple < comparison
    /// </summary>
    /// <param name="other"></param>
    /// <returns></returns>
    public int CompareTo(Double2 other)
    {
        // Orders by X, then by Y. Equal points compare as 0, so
        // a.CompareTo(a) is 0.
        if (X > other.X)
            return 1;
        if (X == other.X)
            if (Y > other.Y)
                return 1;
        if (X == other.X && Y == other.Y)
            return 0;
        return -1;
    }


    /// <summary>
    /// static constructor
    /// </summary>
    /// <returns></returns>
    public static Double2 Zero()
    {
        return new Double2(0.0, 0.0);
    }

    /// <summary>
    /// converts to a 2d float vector
    /// </summary>
    /// <returns></returns>
    public Float2 ToFloatPoint()
    {
        // Narrowing to float can lose precision: 0.1 becomes about 0.100000001.
        return new Float2((float)X, (float)Y);
    }

    /// <summary>
    /// to string for outut to text
    /// </summary>
    /// <returns></returns>
    public override string ToString()
    {
        // Uses invariant culture so the decimal separator is always a dot, whatever the machine's
        // locale.
        return X.ToString(NumberFormats.Invariant) + ", " + Y.ToString(NumberFormats.Invariant);
    }

    /// <summary>
    /// format the outpt for print
    /// </summary>
    /// <param name="format"></param>
    /// <returns></returns>
    public string ToFormattedString(string format)
    {
        return X.ToString(format, NumberFormats.Invariant) + ", " + Y.ToString(format, NumberFormats.Invariant);
    }

    [ContractMarker]
    public Double2 Copy
    {
        // Assigning through the setter replaces both components of this struct at once.
        get => this;
        set => this = value;
    }

    [ContractMarker]
    public Double2 Transposed
    {
        get => new Double2(Y, X);
        // Setting stores value with its components swapped: assigning (1,2) makes this (2,1).
        set => this = new Double2(value.Y, value.X);
    }

    [ContractMarker]
    public Double2 XX
    {
        // Swizzle properties build new values from the components in the order their names give.
        // They have no setters.
        get => new Double2(X, X);
    }

    [ContractMarker]
    public Double2 YY
    {
        get => new Double2(Y, Y);
    }

    [ContractMarker]
    public Vector3D XXY
    {
        // Three-component swizzles return Vector3D, built from the components in the named order.
        get => new Vector3D(X, X, Y);
    }

    [ContractMarker]
    public Vector3D XYX
    {
        get => new Vector3D(X, Y, X);
    }

    [ContractMarker]
    public Vector3D XYY
    {
        get => new Vector3D(X, Y, Y);
    }

    [ContractMarker]
    public Vector3D YXX
    {
        get => new Vector3D(Y, X, X);
    }

    [ContractMarker]
    public Vector3D YXY
    {
        get => new Vector3D(Y, X, Y);
    }

    [ContractMarker]
    public Vector3D YYX
    {
        get => new Vector3D(Y, Y, X);
    }

    [ContractMarker]
    public Vector3D XXX
    {
        get => new Vector3D(X, X, X);
    }

    [ContractMarker]
    public Vector3D YYY
    {
        get => new Vector3D(Y, Y, Y);
    }


    /// <summary>
    /// addition operator
    /// </summary>
    /// <param name="a"></param>
    /// <param name="b"></param>
    /// <returns></returns>
    public static Double2 operator +(Double2 a, Double2 b) { return new Double2(a.X + b.X, a.Y + b.Y); }

    /// <summary>
    /// subtraction operator
    /// </summary>
    /// <param name="a"></param>
    /// <param name="b"></param>
    /// <returns></returns>
    public static Double2 operator -(Double2 a, Double2 b) { return new Double2(a.X - b.X, a.Y - b.Y); }

    /// <summary>
    /// negation operator
    /// </summary>
    /// <param name="a"></param>
    /// <returns></returns>
    public static Double2 operator -(Double2 a) { return new Double2(-a.X, -a.Y); }

    /// <summary>
    /// scalar multiplication operator
    /// </summary>
    /// <param name="a"></param>
    /// <param name="b"></param>
    /// <returns></returns>
    public static Double2 operator *(Double2 a, double b) { return new Double2(a.X * b, a.Y * b); }

    /// <summary>
    /// component-wise multiplication operator
    /// </summary>
    /// <param name="a"></param>
    /// <param name="b"></param>
    /// <returns></returns>
    public static Double2 operator *(Double2 a, Double2 b) { return new Double2(a.X * b.X, a.Y * b.Y); }

    /// <summary>
    /// scalar division operator
    /// </summary>
    /// <param name="a"></param>
    /// <param name="b"></param>
    /// <returns></returns>
    public static Double2 operator /(Double2 a, double b) { return new Double2(a.X / b, a.Y / b); }

    /// <summary>
    /// component-wise division operator
    /// </summary>
    /// <param name="a"></param>
    /// <param name="b"></param>
    /// <returns></returns>
    public static Double2 operator /(Double2 a, Double2 b) { return new Double2(a.X / b.X, a.Y / b.Y); }

    /// <summary>
    /// equality comparison operator
    /// </summary>
    /// <param name="obj"></param>
    /// <returns></returns>
    public override bool Equals(object obj)
    {
        if (!(obj is Double2))
            return false;

        // Forwards to ==, so NaN components never compare equal, not even to themselves.
        return this == (Double2)obj;
    }

    /// <summary>
    /// equality comparison operator
    /// </summary>
    /// <param name="a"></param>
    /// <param name="b"></param>
    /// <returns></returns>
    public static bool operator ==(Double2 a, Double2 b)
    {
        // Exact floating-point comparison with no tolerance: 0.1+0.2 does not equal 0.3.
        if (a.X == b.X)
            if (a.Y == b.Y)
                return true;
        return false;
    }

    /// <summary>
    /// inequality comparison operator
    /// </summary>
    /// <param name="a"></param>
    /// <param name="b"></param>
    /// <returns></returns>
    public static bool operator !=(Double2 a, Double2 b)
    {
        // Exact inverse of ==, so NaN components always compare unequal.
        if (a.X == b.X)
            if (a.Y == b.Y)
                return false;
        return true;
    }

    /// <summary>
    /// used for the case where this object is used as a hash key
    /// </summary>
    /// <returns></returns>
    public override int GetHashCode()
    {
        // XOR of the component hashes: (1,2) and (2,1) hash the same, and so does every (a,a).
        return (X.GetHashCode() ^ Y.GetHashCode());
    }


    /// <summary>
    /// request if this point is real
    /// </summary>
    /// <returns></returns>
    public bool IsFinite()
    {
        bool x_is_not_real = double.IsNaN(X) || double.IsInfinity(X);
        bool y_is_not_real = double.IsNaN(Y) || double.IsInfinity(Y);

        // NaN or an infinity in either component makes the point non-finite.
        if (x_is_not_real || y_is_not_real)
            return false;
        return true;
    }

    /// <summary>
    /// calculate the squared length of this vector
    /// </summary>
    /// <returns></returns>
    public double LengthSquared()
    {
        // Avoids the square root; useful when only comparing lengths.
        return X * X + Y * Y;
    }

    /// <summary>
    /// calculate the lenght of this vector
    /// </summary>
    /// <returns></returns>
    public double Length()
    {
        return Math.Sqrt(X * X + Y * Y);
    }

    /// <summary>
    /// calculate the length of the vector between this and the given point (not square rooted)
    /// </summary>
    /// <param name="p"></param>
    /// <returns></returns>
    public double DistanceSquaredTo(Double2 p)
    {
        // Distance is symmetric, so the order of subtraction does not matter.
        return (p - this).LengthSquared();
    }

    /// <summary>
    /// calculate the length of the vector between this and the given point
    /// </summary>
    /// <param name="p"></param>
    /// <returns></returns>
    public double DistanceTo(Double2 p)
    {
        return (p - this).Length();
    }

    /// <summary>
    /// calcculate the bearing of the vector of this point from the origin in radians
    /// </summary>
    /// <returns></returns>
    public double Angle()
    {
        // Maps Atan2's (-π, π] range into [0, 2π): (0,-1) gives 3π/2 instead of -π/2.
        return (Math.Atan2(Y, X) + Math.PI * 2.0) % (Math.PI * 2.0);
    }

    /// <summary>
    /// calculate the dot product of this and another vector
    /// </summary>
    /// <param name="vec"></param>
    /// <returns></returns>
    public double Dot(Double2 vec)
    {
        return X * vec.X + Y * vec.Y;
    }

    /// <summary>
    /// check all elements in this value via a lambda
    /// </summary>
    /// <param name="function"></param>
    /// <returns></returns>
    public bool AllComponents(Func<double, bool> function)
    {
        // The function may run only on X: when X fails, Y is never checked.
        if (function(X) && function(Y))
            return true;
        return false;
    }

    /// <summary>
    /// check any elements in this value via a lambda
    /// </summary>
    /// <param name="function"></param>
    /// <returns></returns>
    public bool AnyComponent(Func<double, bool> function)
    {
        // Stops after X when X already matches.
        if (function(X) || function(Y))
            return true;
        return false;
    }

    /// <summary>
    /// calculate the cross product of two 2d vectors (i.e. the z component of the 3d cross)
    /// </summary>
    /// <param name="a"></param>
    /// <param name="b"></param>
    /// <returns></returns>
    public static double Cross(Double2 a, Double2 b)
    {
        // Positive when b lies counterclockwise from a: Cross((1,0),(0,1)) = 1.
        return a.X * b.Y - a.Y * b.X;
    }

    /// <summary>
    /// static wrapper of the instance method
    /// </summary>
    /// <param name="a"></param>
    /// <param name="b"></param>
    /// <returns></returns>
    public static double Dot(Double2 a, Double2 b)
    {
        return a.Dot(b);
    }

    /// <summary>
    /// rotate this vector by the given angle
    /// </summary>
    /// <param name="rad"></param>
    public void Rotate(double rad)
    {
        // X is saved first because the new Y needs the old X after X has been overwritten.
        double store = X;
        // Counterclockwise rotation: (1,0) by π/2 gives about (0,1).
        X = Math.Cos(rad) * store - Math.Sin(rad) * Y;
        Y = Math.Sin(rad) * store + Math.Cos(rad) * Y;
    }

    /// <summary>
    /// rotate this vector by the given angle from the given point
    /// </summary>
    /// <param name="rad"></param>
    /// <param name="o"></param>
    public void RotateAround(double rad, Double2 o)
    {
        // Same as Rotate, with o moved to the origin first and moved back after.
        double store = X;
        X = Math.Cos(rad) * (store - o.X) - Math.Sin(rad) * (Y - o.Y) + o.X;
        Y = Math.Sin(rad) * (store - o.X) + Math.Cos(rad) * (Y - o.Y) + o.Y;
    }

    /// <summary>
    /// retrieve the normalized version of this vector as a new point
    /// </summary>
    /// <param name="a"></param>
    /// <returns></returns>
    public static Double2 Normalized(Double2 a)
    {
        // A zero-length input gives infinity here, and the result then has NaN components.
        double invlen = 1.0 / a.Length();
        return new Double2(a.X * invlen, a.Y * invlen);
    }

    /// <summary>
    /// retrieve the squared length of the distance between two points as a new distance
    /// </summary>
    /// <param name="a"></param>
    /// <param name="b"></param>
    /// <returns></returns>
    public static double DistanceSquared(Double2 a, Double2 b)
    {
        Double2 delta = b - a;
        return delta.X * delta.X + delta.Y * delta.Y;
    }

    /// <summary>
    /// normalize this vector
    /// </summary>
    public void Normalize()
    {
        // A zero vector becomes (NaN, NaN); the same holds for a vector with a non-finite length.
        double invlen = 1.0 / Length();
        X *= invlen;
        Y *= invlen;
    }

    /// <summary>
    /// calculate the angle between three positions
    /// </summary>
    /// <param name="first"></param>
    /// <param name="second"></param>
    /// <param name="third"></param>
    /// <returns></returns>
    public static double AngleBetween(Double2 first, Double2 second, Double2 third)
    {
        // Measures the turn at the second point between the incoming and outgoing directions, not
        // the inner angle: (0,0),(1,0),(1,1) gives π/2.
        Double2 va = Normalized(second - first);
        Double2 vb = Normalized(third - second);

        // Rounding can push the dot product just past ±1, and then Acos returns NaN.
        double answer = Math.Acos(va.Dot(vb));
        // The sign follows the turn direction: left (counterclockwise) turns are positive, right
        // turns negative.
        if (Cross(va, vb) < 0.0)
            return -answer;
        return answer;
    }


    /// <summary>
    /// parse description: convert a string in the form of "float float" to a point
    /// </summary>
    /// <param name="description"></param>
    /// <returns></returns>
    public static Double2 Parse(string description)
    {
        int first_index = default;
        try
        {
            // Splits at the first space only: "1.5 2" gives (1.5, 2). Extra spaces stay in the Y
            // text and make parsing fail.
            first_index = description.IndexOf(' ');
            if (first_index != -1)
            {
                double first_x = double.Parse(description.Substring(0, first_index), NumberFormats.Invariant);
                double first_y = double.Parse(description.Substring(first_index + 1, description.Length - (first_index + 1)), NumberFormats.Invariant);
                Double2 first = new Double2(first_x, first_y);
                return first;
            }
        }
        catch
        {
        }
        // A null input, no space, or a number that fails to parse all end here as
        // ArgumentException.
        throw new ArgumentException("Could not parse '" + description + "'");
    }
}
