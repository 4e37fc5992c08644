/*
 * A single-precision three-component vector value type, mutable through its public X, Y and Z
 * fields. It offers construction, culture-invariant text formatting and parsing, swizzle
 * properties that copy components into Float2 or FloatVector3 in another order, component-wise
 * arithmetic, exact equality, and geometry helpers such as length, dot, cross, normalize and lerp.
 * Operators and getters return new values, while the two-component swizzle setters, CrossInto and
 * Normalize write into an existing value. The static constructor fills the separator array that
 * Parse splits on.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

/// <summary>
/// Sequential layout keeps the instance fields X, Y and Z in declaration order, so the struct is
/// three consecutive floats in memory.
/// </summary>
[StructLayout(LayoutKind.Sequential)]
public struct FloatVector3
{
	public FloatVector3(float x, float y, float z)
	{
		this.X = x;
		this.Y = y;
		this.Z = z;
	}

	/// <summary>
	/// The 2D value supplies X and Y; for example (1, 2) with z 5 gives (1, 2, 5).
	/// </summary>
	public FloatVector3(Float2 xy, float z)
	{
		this.X = xy.X;
		this.Y = xy.Y;
		this.Z = z;
	}

	public static FloatVector3 Zero()
	{
		return new FloatVector3(0f, 0f, 0f);
	}

	/// <summary>
	/// Each component is formatted with the invariant number format, so the decimal mark does not
	/// follow the current culture, and the same decoded separator goes between components.
	/// </summary>
	public override string ToString()
	{
		return string.Concat(new string[]
		{
			this.X.ToString(NumberFormats.Invariant),
			StringResolver.Decode(344073742),
			this.Y.ToString(NumberFormats.Invariant),
			StringResolver.Decode(344073742),
			this.Z.ToString(NumberFormats.Invariant)
		});
	}

	/// <summary>
	/// The format string applies to each component separately; for example "F2" gives two decimals
	/// on all three.
	/// </summary>
	public string ToFormattedString(string format)
	{
		return string.Concat(new string[]
		{
			this.X.ToString(format, NumberFormats.Invariant),
			StringResolver.Decode(344073742),
			this.Y.ToString(format, NumberFormats.Invariant),
			StringResolver.Decode(344073742),
			this.Z.ToString(format, NumberFormats.Invariant)
		});
	}

	/// <summary>
	/// Widening float to double is exact, so no precision is lost.
	/// </summary>
	public Vector3D ToDoubleVector3()
	{
		return new Vector3D((double)this.X, (double)this.Y, (double)this.Z);
	}

	/// <summary>
	/// The setter writes only X and Y and leaves Z unchanged.
	/// </summary>
	[ContractMarker]
	public Float2 XY
	{
		get
		{
			return new Float2(this.X, this.Y);
		}
		set
		{
			this.X = value.X;
			this.Y = value.Y;
		}
	}

	[ContractMarker]
	public Float2 XZ
	{
		get
		{
			return new Float2(this.X, this.Z);
		}
		set
		{
			this.X = value.X;
			this.Z = value.Y;
		}
	}

	/// <summary>
	/// Components are swapped both ways: assigning (1, 2) sets Y to 1 and X to 2.
	/// </summary>
	[ContractMarker]
	public Float2 YX
	{
		get
		{
			return new Float2(this.Y, this.X);
		}
		set
		{
			this.Y = value.X;
			this.X = value.Y;
		}
	}

	[ContractMarker]
	public Float2 YZ
	{
		get
		{
			return new Float2(this.Y, this.Z);
		}
		set
		{
			this.Y = value.X;
			this.Z = value.Y;
		}
	}

	/// <summary>
	/// Assigning (1, 2) sets Z to 1 and X to 2.
	/// </summary>
	[ContractMarker]
	public Float2 ZX
	{
		get
		{
			return new Float2(this.Z, this.X);
		}
		set
		{
			this.Z = value.X;
			this.X = value.Y;
		}
	}

	[ContractMarker]
	public Float2 ZY
	{
		get
		{
			return new Float2(this.Z, this.Y);
		}
		set
		{
			this.Z = value.X;
			this.Y = value.Y;
		}
	}

	/// <summary>
	/// Swizzles that repeat a component have getters only, since a setter would write that
	/// component twice.
	/// </summary>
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
	public Float2 ZZ
	{
		get
		{
			return new Float2(this.Z, this.Z);
		}
	}

	/// <summary>
	/// Returns a copy with the same order, so changing the result leaves this value unchanged.
	/// </summary>
	[ContractMarker]
	public FloatVector3 XYZ
	{
		get
		{
			return new FloatVector3(this.X, this.Y, this.Z);
		}
	}

	[ContractMarker]
	public FloatVector3 XZY
	{
		get
		{
			return new FloatVector3(this.X, this.Z, this.Y);
		}
	}

	[ContractMarker]
	public FloatVector3 YZX
	{
		get
		{
			return new FloatVector3(this.Y, this.Z, this.X);
		}
	}

	[ContractMarker]
	public FloatVector3 YXZ
	{
		get
		{
			return new FloatVector3(this.Y, this.X, this.Z);
		}
	}

	[ContractMarker]
	public FloatVector3 ZXY
	{
		get
		{
			return new FloatVector3(this.Z, this.X, this.Y);
		}
	}

	[ContractMarker]
	public FloatVector3 ZYX
	{
		get
		{
			return new FloatVector3(this.Z, this.Y, this.X);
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
	public FloatVector3 XXZ
	{
		get
		{
			return new FloatVector3(this.X, this.X, this.Z);
		}
	}

	[ContractMarker]
	public FloatVector3 XZX
	{
		get
		{
			return new FloatVector3(this.X, this.Z, this.X);
		}
	}

	[ContractMarker]
	public FloatVector3 ZXX
	{
		get
		{
			return new FloatVector3(this.Z, this.X, this.X);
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
	public FloatVector3 YYZ
	{
		get
		{
			return new FloatVector3(this.Y, this.Y, this.Z);
		}
	}

	[ContractMarker]
	public FloatVector3 YZY
	{
		get
		{
			return new FloatVector3(this.Y, this.Z, this.Y);
		}
	}

	[ContractMarker]
	public FloatVector3 ZYY
	{
		get
		{
			return new FloatVector3(this.Z, this.Y, this.Y);
		}
	}

	[ContractMarker]
	public FloatVector3 ZZX
	{
		get
		{
			return new FloatVector3(this.Z, this.Z, this.X);
		}
	}

	[ContractMarker]
	public FloatVector3 ZXZ
	{
		get
		{
			return new FloatVector3(this.Z, this.X, this.Z);
		}
	}

	[ContractMarker]
	public FloatVector3 XZZ
	{
		get
		{
			return new FloatVector3(this.X, this.Z, this.Z);
		}
	}

	[ContractMarker]
	public FloatVector3 ZZY
	{
		get
		{
			return new FloatVector3(this.Z, this.Z, this.Y);
		}
	}

	[ContractMarker]
	public FloatVector3 ZYZ
	{
		get
		{
			return new FloatVector3(this.Z, this.Y, this.Z);
		}
	}

	[ContractMarker]
	public FloatVector3 YZZ
	{
		get
		{
			return new FloatVector3(this.Y, this.Z, this.Z);
		}
	}

	public static FloatVector3 operator +(FloatVector3 a, FloatVector3 b)
	{
		return new FloatVector3(a.X + b.X, a.Y + b.Y, a.Z + b.Z);
	}

	public static FloatVector3 operator -(FloatVector3 a, FloatVector3 b)
	{
		return new FloatVector3(a.X - b.X, a.Y - b.Y, a.Z - b.Z);
	}

	public static FloatVector3 operator -(FloatVector3 a)
	{
		return new FloatVector3(-a.X, -a.Y, -a.Z);
	}

	/// <summary>
	/// The scalar is added to every component: (1, 2, 3) + 1 gives (2, 3, 4).
	/// </summary>
	public static FloatVector3 operator +(FloatVector3 a, float b)
	{
		return new FloatVector3(a.X + b, a.Y + b, a.Z + b);
	}

	public static FloatVector3 operator -(FloatVector3 a, float b)
	{
		return new FloatVector3(a.X - b, a.Y - b, a.Z - b);
	}

	public static FloatVector3 operator *(FloatVector3 a, float b)
	{
		return new FloatVector3(a.X * b, a.Y * b, a.Z * b);
	}

	/// <summary>
	/// Lets the scalar come first, with the same result as the vector-first form.
	/// </summary>
	public static FloatVector3 operator *(float a, FloatVector3 b)
	{
		return new FloatVector3(b.X * a, b.Y * a, b.Z * a);
	}

	/// <summary>
	/// Boxed comparisons go through ==; null or any other type gives false.
	/// </summary>
	public override bool Equals(object obj)
	{
		return obj is FloatVector3 && this == (FloatVector3)obj;
	}

	/// <summary>
	/// Components are compared exactly with no tolerance, so values that differ only by rounding
	/// are unequal.
	/// </summary>
	public static bool operator ==(FloatVector3 a, FloatVector3 b)
	{
		return a.X == b.X && a.Y == b.Y && a.Z == b.Z;
	}

	public static bool operator !=(FloatVector3 a, FloatVector3 b)
	{
		return a.X != b.X || a.Y != b.Y || a.Z != b.Z;
	}

	/// <summary>
	/// XOR of the component hashes, so vectors with swapped components, such as (1, 2, 3) and (3,
	/// 2, 1), get the same hash.
	/// </summary>
	public override int GetHashCode()
	{
		return this.X.GetHashCode() ^ this.Y.GetHashCode() ^ this.Z.GetHashCode();
	}

	/// <summary>
	/// Skips the square root, which is enough for comparing lengths.
	/// </summary>
	public float LengthSquared()
	{
		return this.X * this.X + this.Y * this.Y + this.Z * this.Z;
	}

	public float Length()
	{
		// The sum is computed in float and only the root in double; (3, 4, 0) gives 5.
		return (float)Math.Sqrt((double)(this.X * this.X + this.Y * this.Y + this.Z * this.Z));
	}

	public float DistanceSquared(FloatVector3 other)
	{
		// The direction of the subtraction does not matter, because squaring removes the sign.
		return (other - this).LengthSquared();
	}

	public float Distance(FloatVector3 other)
	{
		return (other - this).Length();
	}

	public float Dot(FloatVector3 other)
	{
		return this.X * other.X + this.Y * other.Y + this.Z * other.Z;
	}

	public static FloatVector3 Cross(FloatVector3 a, FloatVector3 b)
	{
		// Cross product with terms reordered; (1, 0, 0) × (0, 1, 0) gives (0, 0, 1).
		return new FloatVector3(-a.Z * b.Y + a.Y * b.Z, a.Z * b.X - a.X * b.Z, -a.Y * b.X + a.X * b.Y);
	}

	/// <summary>
	/// Writes the same result into o without building a new value; a and b are copies, so o may be
	/// the same variable as an input.
	/// </summary>
	public static void CrossInto(FloatVector3 a, FloatVector3 b, ref FloatVector3 o)
	{
		o.X = -a.Z * b.Y + a.Y * b.Z;
		o.Y = a.Z * b.X - a.X * b.Z;
		o.Z = -a.Y * b.X + a.X * b.Y;
	}

	public static float Dot(FloatVector3 a, FloatVector3 b)
	{
		return a.Dot(b);
	}

	public static FloatVector3 Normalized(FloatVector3 a)
	{
		// A zero vector gives an inverse of +Infinity, and 0 × Infinity makes every component NaN;
		// no check is made.
		float inverseLength = 1f / a.Length();
		return new FloatVector3(a.X * inverseLength, a.Y * inverseLength, a.Z * inverseLength);
	}

	/// <summary>
	/// Scales this value in place and returns a copy; on a zero vector it behaves like Normalized.
	/// </summary>
	public FloatVector3 Normalize()
	{
		float inverseLength = 1f / this.Length();
		this.X *= inverseLength;
		this.Y *= inverseLength;
		this.Z *= inverseLength;
		return this;
	}

	public static FloatVector3 Lerp(FloatVector3 start, FloatVector3 end, float t)
	{
		// t is not clamped: 0 gives start, 1 gives end, and values outside 0–1 extrapolate;
		// (0,0,0) to (10,0,0) at 0.25 gives (2.5,0,0).
		return start * (1f - t) + end * t;
	}

	/// <summary>
	/// Per-axis minimum; Math.Min on floats returns NaN when either input is NaN.
	/// </summary>
	public static FloatVector3 Min(FloatVector3 a, FloatVector3 b)
	{
		return new FloatVector3(Math.Min(a.X, b.X), Math.Min(a.Y, b.Y), Math.Min(a.Z, b.Z));
	}

	public static FloatVector3 Max(FloatVector3 a, FloatVector3 b)
	{
		return new FloatVector3(Math.Max(a.X, b.X), Math.Max(a.Y, b.Y), Math.Max(a.Z, b.Z));
	}

	/// <summary>
	/// False when any component is NaN or positive or negative infinity.
	/// </summary>
	public bool IsFinite()
	{
		bool xNonFinite = float.IsNaN(this.X) || float.IsInfinity(this.X);
		bool yNonFinite = float.IsNaN(this.Y) || float.IsInfinity(this.Y);
		bool zNonFinite;
		if (float.IsNaN(this.Z))
		{
			zNonFinite = true;
		}
		else
		{
			zNonFinite = float.IsInfinity(this.Z);
		}
		return !(xNonFinite || yNonFinite || zNonFinite);
	}

	/// <summary>
	/// Needs at least three parts after splitting, and any parts after the third are ignored.
	/// </summary>
	public static FloatVector3 Parse(string text)
	{
		string[] parts;
		// Any failure inside, such as null text, fewer than three parts or an unparsable number,
		// is caught and rethrown as the ArgumentException below.
		try
		{
			FloatVector3 result = default(FloatVector3);
			parts = text.Split(FloatVector3.Separators);
			result.X = float.Parse(parts[0], NumberFormats.Invariant);
			result.Y = float.Parse(parts[1], NumberFormats.Invariant);
			result.Z = float.Parse(parts[2], NumberFormats.Invariant);
			return result;
		}
		catch
		{
		}
		// The message puts the rejected input between two decoded pieces of text.
		throw new ArgumentException(StringResolver.Decode(344112012) + text + StringResolver.Decode(344111769));
	}

	/// <summary>
	/// Runs before Parse can use Separators; the single separator is the first character of a
	/// decoded string.
	/// </summary>
	static FloatVector3()
	{
		FloatVector3.Separators = new char[]
		{
			StringResolver.Decode(344048597)[0]
		};
	}

	public float X;

	public float Y;

	public float Z;

	private static char[] Separators;
}
