using System;
using System.Linq;
using System.IO.Compression;
using System.Xml.Linq;
using System.Security.Cryptography;
using Autodesk.Revit.UI;
using Autodesk.Revit.DB;

/// <summary>
/// A two-dimensional vector that uses <see langword="float" /> types for its components.
/// </summary>
public struct Float2
{
    /// <summary>
    /// The X component of this vector.
    /// </summary>
    public float X;

    /// <summary>
    /// The Y component of this vector.
    /// </summary>
    public float Y;

    /// <summary>
    /// Construct new vector from its fields
    /// The first field is x, and second field is y
    /// </summary>
    /// <param name="x">The x component of this new vector.</param>
    /// <param name="y">The y component of this new vector.</param>
    public Float2(float x, float y)
    {
        X = x;
        Y = y;
    }

    /// <summary>
    /// Initialize the vector from the double values of a <see cref="Double2"/>.
    /// </summary>
    /// <param name="vector">The value to construct this vector from.</param>
    [Obsolete("Use Double2.ToFloat2 instead to be more explicit", false)]
    public Float2(Double2 vector)
    {
        // The double components are narrowed to float, losing precision beyond float range and
        // digits.
        X = (float)vector.X;
        Y = (float)vector.Y;
    }

    /// <summary>
    /// Generate a zero-vector.
    /// </summary>
    /// <returns>A vector with all values are <see langword="0" />.</returns>
    public static Float2 Zero()
    {
        return new Float2(0.0f, 0.0f);
    }

    public Double2 ToDouble2()
    {
        // The float components widen to double exactly.
        return new Double2(this.X, this.Y);
    }

    /// <summary>
    /// Returns a <see cref="string" /> that represents this instance.
    /// </summary>
    /// <returns>
    /// A <see cref="string" /> that represents this instance.
    /// </returns>
    public override string ToString()
    {
        // Both components use one fixed format provider so the text does not depend on the current
        // culture.
        return this.X.ToString(NumberFormats.InvariantCulture) + StringResolver.Decode(344073742) + this.Y.ToString(NumberFormats.InvariantCulture);
    }

    /// <summary>
    /// Converts the value of this instance to its equivalent string representation using the specified format.
    /// </summary>
    /// <param name="provider">The numeric format applied to both components.</param>
    /// <returns>
    /// A <see cref="string" /> that represents this instance.
    /// </returns>
    public string ToFormattedString(string provider)
    {
        // The provider argument is really a numeric format string, applied to X and Y alike.
        return this.X.ToString(provider, NumberFormats.InvariantCulture) + StringResolver.Decode(344073742) + this.Y.ToString(provider, NumberFormats.InvariantCulture);
    }

    [ContractMarker]
    public Float2 Self
    {
        get
        {
            return this;
        }
        set
        {
            var val = value;
            // Assigning this replaces both fields at once on the struct.
            this = val;
        }
    }

    [ContractMarker]
    public Float2 Yx
    {
        get
        {
            return new Float2(this.Y, this.X);
        }
        set
        {
            // The components are written swapped, so setting Yx to (a,b) stores X=b and Y=a.
            Y = value.X;
            X = value.Y;
        }
    }

    [ContractMarker]
    public Float2 XX
    {
        get
        {
            return new Float2(this.X, this.X);
        }
    }

    [ContractMarker]
    public Float2 YY
    {
        get
        {
            return new Float2(this.Y, this.Y);
        }
    }

    [ContractMarker]
    public FloatVector3 XXY
    {
        get
        {
            return new FloatVector3(this.X, this.X, this.Y);
        }
    }

    [ContractMarker]
    public FloatVector3 XYX
    {
        get
        {
            return new FloatVector3(this.X, this.Y, this.X);
        }
    }

    [ContractMarker]
    public FloatVector3 YXX
    {
        get
        {
            return new FloatVector3(this.Y, this.X, this.X);
        }
    }

    [ContractMarker]
    public FloatVector3 YYX
    {
        get
        {
            return new FloatVector3(this.Y, this.Y, this.X);
        }
    }

    [ContractMarker]
    public FloatVector3 YXY
    {
        get
        {
            return new FloatVector3(this.Y, this.X, this.Y);
        }
    }

    [ContractMarker]
    public FloatVector3 XYY
    {
        get
        {
            return new FloatVector3(this.X, this.Y, this.Y);
        }
    }

    [ContractMarker]
    public FloatVector3 XXX
    {
        get
        {
            return new FloatVector3(this.X, this.X, this.X);
        }
    }

    [ContractMarker]
    public FloatVector3 YYY
    {
        get
        {
            return new FloatVector3(this.Y, this.Y, this.Y);
        }
    }

    /// <summary>
    /// Add <see cref="Float2" /> with the other instance.
    /// </summary>
    /// <param name="a">The left-hand side of this operator.</param>
    /// <param name="b">The right-hand side of this operator.</param>
    /// <returns>Sum of both instances.</returns>
    public static Float2 operator +(Float2 a, Float2 b)
    {
        return new Float2(a.X + b.X, a.Y + b.Y);
    }

    /// <summary>
    /// Subtract <see cref="Float2" /> with the other instance.
    /// </summary>
    /// <param name="a">The left-hand side of this operator.</param>
    /// <param name="b">The right-hand side of this operator.</param>
    /// <returns>Difference of both instances.</returns>
    public static Float2 operator -(Float2 a, Float2 b)
    {
        return new Float2(a.X - b.X, a.Y - b.Y);
    }

    /// <summary>
    /// Get negative value of <see cref="Float2" />.
    /// </summary>
    /// <param name="a">The instance that will be apply negative function.</param>
    /// <returns>The negative of the instance.</returns>
    public static Float2 operator -(Float2 a)
    {
        return new Float2(-a.X, -a.Y);
    }

    /// <summary>
    /// Scale a vector with the instance.
    /// </summary>
    /// <param name="a">The vector that will be scaled.</param>
    /// <param name="b">The scale that will be apply to the vector.</param>
    /// <returns>Product of this operator.</returns>
    public static Float2 operator *(Float2 a, float b)
    {
        return new Float2(a.X * b, a.Y * b);
    }

    /// <summary>
    /// Multiple a <see cref="Float2" /> with the other instance.
    /// </summary>
    /// <param name="a">The left-hand side of this operator.</param>
    /// <param name="b">The right-hand side of this operator.</param>
    /// <returns>The newly multiple instance.</returns>
    public static Float2 operator *(Float2 a, Float2 b)
    {
        return new Float2(a.X * b.X, a.Y * b.Y);
    }

    /// <summary>
    /// Divide a <see cref="Float2" /> with the other instance.
    /// </summary>
    /// <param name="a">The left-hand side of this operator.</param>
    /// <param name="b">The right-hand side of this operator.</param>
    /// <returns>The newly divided instance.</returns>
    public static Float2 operator /(Float2 a, Float2 b)
    {
        // Component-wise division. A zero component in b yields infinity or NaN rather than an
        // exception.
        return new Float2(a.X / b.X, a.Y / b.Y);
    }

    /// <summary>
    /// Divide a <see cref="Float2" /> with the <see cref="float" /> instance.
    /// </summary>
    /// <param name="a">The left-hand side of this operator.</param>
    /// <param name="b">The right-hand side of this operator.</param>
    /// <returns>The newly divided instance.</returns>
    public static Float2 operator /(Float2 a, float b)
    {
        // Division by a zero scalar gives infinities or NaN, never an exception.
        return new Float2(a.X / b, a.Y / b);
    }

    /// <summary>
    /// Judge whether one <see cref="Float2" /> is equal to another.
    /// </summary>
    /// <param name="obj">An <see cref="T:System.Object" /> to compare with this instance.</param>
    /// <returns>True if both are of the same type and all fields are equal.</returns>
    public override bool Equals(object obj)
    {
        // The type check comes first so the unboxing cast cannot throw for other types or null.
        return obj is Float2 && this == (Float2)obj;
    }

    /// <summary>
    /// Judge whether two <see cref="Float2" /> instances are equals.
    /// </summary>
    /// <param name="a">The left-hand side of this operator.</param>
    /// <param name="b">The right-hand side of this operator.</param>
    /// <returns><see langword="true" /> if two <see cref="Float2" /> instances are equals; otherwise, <see langword="false" />.</returns>
    public static bool operator ==(Float2 a, Float2 b)
    {
        // Exact float comparison with no tolerance. NaN components make a vector unequal to
        // itself, so a NaN vector never matches in == or Equals.
        return (a.X == b.X && a.Y == b.Y);
    }

    /// <summary>
    /// Judge whether two <see cref="Float2" /> instanvces are not equals.
    /// </summary>
    /// <param name="a">The left-hand side of this operator.</param>
    /// <param name="b">The right-hand side of this operator.</param>
    /// <returns><see langword="true" /> if two <see cref="Float2" /> instanvces are not equals; otherwise, <see langword="false" />.</returns>
    public static bool operator !=(Float2 a, Float2 b)
    {
        return (a.X != b.X || a.Y != b.Y);
    }

    /// <summary>
    /// Create a hash code from this instance fields.
    /// </summary>
    /// <returns>A hash code for this instance, suitable for use in hashing algorithms and data structures like a hash table.</returns>
    public override int GetHashCode()
    {
        // XOR of the component hashes makes (a,b) and (b,a) share a hash, and so does any vector
        // with X equal to Y, which hashes to 0. Equal vectors still always share a hash.
        return this.X.GetHashCode() ^ this.Y.GetHashCode();
    }

    /// <summary>
    /// Determines whether a float value is finite.
    /// </summary>
    /// <returns><see langword="true" /> if two fields are real numbers and not infinity; otherwise, <see langword="false" />.</returns>
    public bool IsFinite()
    {
        // NaN or infinity in either component makes the vector non-finite.
        return !(float.IsNaN(X) || float.IsInfinity(X) || (float.IsNaN(Y) || float.IsInfinity(Y)));
    }

    /// <summary>
    /// Calculate the squared magnitude of this vector.
    /// </summary>
    /// <returns>The squared magnitude of this vector, greater than or equal to 0.</returns>
    public float LengthSquared()
    {
        return X * X + Y * Y;
    }

    /// <summary>
    /// Calculate the magnitude of this vector.
    /// </summary>
    /// <returns>The magnitude of this vector.</returns>
    public float Length()
    {
        // The squares are summed in float before widening to double, so large components can
        // overflow to infinity before Sqrt.
        return (float)Math.Sqrt((double)(X * X + Y * Y));
    }

    /// <summary>
    /// Calculate the square distance from another vector.
    /// </summary>
    /// <param name="a">The vector to compare.</param>
    /// <returns>The square distance between this vector with the another.</returns>
    public float DistanceSquared(Float2 a)
    {
        // The operands are reversed compared with Distance callers, which does not matter because
        // squaring removes the sign.
        return (a - this).LengthSquared();
    }

    /// <summary>
    /// Calculate the distance from another vector.
    /// </summary>
    /// <param name="a">The vector to compare.</param>
    /// <returns>The distance between this vector with the another.</returns>
    public float Distance(Float2 a)
    {
        return (a - this).Length();
    }

    /// <summary>
    /// Calculate the dot product between this vector.
    /// </summary>
    /// <param name="a">The right vector of this calculation.</param>
    /// <returns>The multiple of the summation of two vectors component.</returns>
    public float Dot(Float2 a)
    {
        return X * a.X + Y * a.Y;
    }

    /// <summary>
    /// Calculate the perp dot product between two vector.
    /// Both input vectors get converted to 3D vectors by appending a constant z value of z=0.
    /// Then the 3D cross product is calculated, but only the z component of that vector returned.
    /// Can be used to find the winding between two vectors, or to find which side vector B is of vector A.
    /// See: http://mathworld.wolfram.com/PerpDotProduct.html
    /// </summary>
    /// <param name="a">The left vector of operation.</param>
    /// <param name="b">The right vector of operation</param>
    /// <returns>The calculation outcome.</returns>
    public static float Cross(Float2 a, Float2 b)
    {
        // This is the z of the 3D cross product with z=0. It is positive when b lies
        // counter-clockwise of a, and 0 when they are parallel. Example: (1,0)x(0,1) = 1.
        return a.X * b.Y - a.Y * b.X;
    }

    /// <summary>
    /// Calculate the dot product between one vector with another.
    /// </summary>
    /// <param name="a">The left vector of operation.</param>
    /// <param name="b">The right vector of operation</param>
    /// <returns>The calculation outcome.</returns>
    public static float Dot(Float2 a, Float2 b)
    {
        return a.Dot(b);
    }

    /// <summary>
    /// Rotate this vector in 2D space (assumes vector is point on z=0 plane).
    /// Rotation is applied in counter-clockwise direction.
    /// </summary>
    /// <param name="radians">The rotational value.</param>
    public void Rotate(float radians)
    {
        // The old X is kept because both output components depend on both inputs. The matrix is
        // [cos -sin; sin cos], so the rotation runs counter-clockwise for positive radians.
        var x = this.X;
        // Uses the original X saved above, because X has just been overwritten. Reading this.X
        // here would rotate with the new X and skew the result. Example: (1,0) by pi/2 gives X ≈
        // 0, then Y = 1*1 + 0*0 = 1.
        X = (float)Math.Cos((double)radians) * x - (float)Math.Sin((double)radians) * Y;

        Y = (float)Math.Sin((double)radians) * x + (float)Math.Cos((double)radians) * Y;
    }

    /// <summary>
    /// Calculate the unit vector, the vector with a length of 1.
    /// </summary>
    /// <param name="a">The base vector to calculate.</param>
    /// <returns>The unit vector of the vector a.</returns>
    public static Float2 Normalize(Float2 a)
    {
        // A zero vector divides 0 by 0 and yields (NaN, NaN) rather than throwing. The length is
        // computed once per component.
        return new Float2(a.X / a.Length(), a.Y / a.Length());
    }

    /// <summary>
    /// Calculate the square distance between two vectors.
    /// </summary>
    /// <param name="a">The first vector.</param>
    /// <param name="b">The second vector.</param>
    /// <returns>The square distance between both vectors.</returns>
    public static float DistanceSquared(Float2 a, Float2 b)
    {
        Float2 v = b - a;
        return v.X * v.X + v.Y * v.Y;
    }

    /// <summary>
    /// Calculate the unit vector with the value of this vector.
    /// </summary>
    public void Normalize()
    {
        // Same rule as the static Normalize: a zero-length vector becomes NaN in both fields,
        // because float division by zero does not throw.
        float length = Length();
        X /= length;
        Y /= length;
    }

    /// <summary>
    /// The angle between three vector.
    /// </summary>
    /// <param name="a">The origin base of the three vector.</param>
    /// <param name="b">The middle vector.</param>
    /// <param name="c">The end vector.</param>
    /// <returns>The calculated angle between the three vector. if it's a negative angle, then it's opposite.</returns>
    public static float Angle(Float2 a, Float2 b, Float2 c)
    {
        // If a equals b, or b equals c, the length is zero and the normalised components become
        // NaN, which flows through to the returned angle.
        Float2 ab = Normalize(b - a);

        Float2 bc = Normalize(c - b);

        // Both vectors are unit length, so their dot product is the cosine of the turn at b. Float
        // rounding can push the dot product slightly past ±1, and Acos then returns NaN. Example:
        // ab=(1,0), bc=(0,1) gives Acos(0) = pi/2.
        float value = (float)Math.Acos((double)ab.Dot(bc));

        // Acos only yields 0..pi, so the sign of the perp dot product decides the turn direction.
        // A clockwise turn returns a negative angle, giving a range of -pi..pi.
        if (Cross(ab, bc) < 0f)
        {
            return -value;
        }

        return value;
    }

    /// <summary>
    /// Parse a <see cref="string" /> holding the two components separated by a space.
    /// </summary>
    /// <param name="value">The string to parse.</param>
    /// <returns>The parse result.</returns>
    public static Float2 Parse(string value)
    {
        int split = 0;

        try
        {
            // Only the first space separates the parts. Everything after it goes to Y, so a second
            // space makes the Y parse fail. A null value throws inside the try and ends up as the
            // ArgumentException below.
            split = value.IndexOf(' ');
            if (split != -1)
            {
                // Parsing uses the same provider as ToString, so formatted output is meant to read
                // back through this method.
                float x = float.Parse(value.Substring(0, split), NumberFormats.InvariantCulture);
                float y = float.Parse(value.Substring(split + 1, value.Length - (split + 1)), NumberFormats.InvariantCulture);

                return new Float2(x, y);
            }
        }
        catch
        {
        }

        // Any failure, whether a missing space, a bad number or a null input, is reported as this
        // one ArgumentException. The original parse exception is discarded.
        throw new ArgumentException(StringResolver.Decode(344112012) + value + StringResolver.Decode(344112092));
    }
}

internal sealed class TaggedValue : FileNode
{
    private int value;

    public TaggedValue(string result, int value) : base(result)
    {
        this.value = value;
    }

    public override string GetTagName()
    {
        return StringResolver.Decode(344093661);
    }

    public override string GetNodeName()
    {
        return StringResolver.Decode(344093646);
    }

    public override XElement ToXml(Vector3D value)
    {
        XElement result = base.ToXml(value);
        // The node's own integer is written as an extra attribute. It is separate from the ToXml
        // parameter of the same name, which is only passed to the base.
        result.SetAttributeValue((XName)StringResolver.Decode(344094207), this.value);
        return result;
    }
}
