/*
 * A two-component single-precision vector value type with componentwise arithmetic, geometry
 * helpers (length, distance, dot, cross, rotation, turn angle), swizzle properties and
 * invariant-culture text formatting and parsing. Rotate and Normalize change the struct in place,
 * while the operators and static helpers return new values.
 */
using System;
using System.Globalization;

public struct Float2
{
	public float X;

	public float Y;

	public Float2(float x, float y)
	{
		X = x;
		Y = y;
	}

	[Obsolete("Use Double2.ToFloat2 instead to be more explicit")]
	public Float2(Double2 double2)
	{
		X = (float)double2.X;
		Y = (float)double2.Y;
	}

	public static Float2 Zero()
	{
		return new Float2(0f, 0f);
	}

	public Double2 ToDouble2()
	{
		return new Double2(X, Y);
	}

	public override string ToString()
	{
		return X.ToString(NumberFormatInfo.InvariantInfo) + ", " + Y.ToString(NumberFormatInfo.InvariantInfo);
	}

	public string ToFormattedString(string format)
	{
		return X.ToString(format, NumberFormatInfo.InvariantInfo) + ", " + Y.ToString(format, NumberFormatInfo.InvariantInfo);
	}

	/// <summary>
	/// Setting Self overwrites both components at once; among the swizzles below only Yx can also
	/// be assigned.
	/// </summary>
	[Ignore]
	public Float2 Self
	{
		get { return this; }
		set { this = value; }
	}

	[Ignore]
	public Float2 Yx
	{
		get { return new Float2(Y, X); }
		// Assigning to Yx stores the value swapped, so setting Yx to (1, 2) leaves X = 2 and Y =
		// 1.
		set
		{
			Y = value.X;
			X = value.Y;
		}
	}

	[Ignore]
	public Float2 Xx => new Float2(X, X);

	[Ignore]
	public Float2 Yy => new Float2(Y, Y);

	[Ignore]
	public Float3 Xxy => new Float3(X, X, Y);

	[Ignore]
	public Float3 Xyx => new Float3(X, Y, X);

	[Ignore]
	public Float3 Yxx => new Float3(Y, X, X);

	[Ignore]
	public Float3 Yyx => new Float3(Y, Y, X);

	[Ignore]
	public Float3 Yxy => new Float3(Y, X, Y);

	[Ignore]
	public Float3 Xyy => new Float3(X, Y, Y);

	[Ignore]
	public Float3 Xxx => new Float3(X, X, X);

	[Ignore]
	public Float3 Yyy => new Float3(Y, Y, Y);

	public static Float2 operator +(Float2 a, Float2 b)
	{
		return new Float2(a.X + b.X, a.Y + b.Y);
	}

	public static Float2 operator -(Float2 a, Float2 b)
	{
		return new Float2(a.X - b.X, a.Y - b.Y);
	}

	public static Float2 operator -(Float2 a)
	{
		return new Float2(0f - a.X, 0f - a.Y);
	}

	public static Float2 operator *(Float2 a, float b)
	{
		return new Float2(a.X * b, a.Y * b);
	}

	public static Float2 operator *(Float2 a, Float2 b)
	{
		return new Float2(a.X * b.X, a.Y * b.Y);
	}

	public static Float2 operator /(Float2 a, Float2 b)
	{
		return new Float2(a.X / b.X, a.Y / b.Y);
	}

	public static Float2 operator /(Float2 a, float b)
	{
		return new Float2(a.X / b, a.Y / b);
	}

	public override bool Equals(object obj)
	{
		if (!(obj is Float2))
		{
			return false;
		}
		return this == (Float2)obj;
	}

	/// <summary>
	/// Compares components with float ==, so 0f and -0f count as equal and a NaN component makes
	/// two values unequal; Equals defers to this operator.
	/// </summary>
	public static bool operator ==(Float2 a, Float2 b)
	{
		if (a.X == b.X)
		{
			return a.Y == b.Y;
		}
		return false;
	}

	public static bool operator !=(Float2 a, Float2 b)
	{
		if (a.X == b.X)
		{
			return a.Y != b.Y;
		}
		return true;
	}

	/// <summary>
	/// XOR of the component hashes: equal vectors hash alike, and (a, b) and (b, a) also get the
	/// same hash.
	/// </summary>
	public override int GetHashCode()
	{
		return X.GetHashCode() ^ Y.GetHashCode();
	}

	public bool IsFinite()
	{
		bool flag = float.IsNaN(X) || float.IsInfinity(X);
		bool flag2 = float.IsNaN(Y) || float.IsInfinity(Y);
		if (!flag)
		{
			return !flag2;
		}
		return false;
	}

	public float LengthSquared()
	{
		return X * X + Y * Y;
	}

	public float Length()
	{
		return (float)Math.Sqrt(X * X + Y * Y);
	}

	public float DistanceSquaredTo(Float2 other)
	{
		return (other - this).LengthSquared();
	}

	public float DistanceTo(Float2 other)
	{
		return (other - this).Length();
	}

	public float Dot(Float2 other)
	{
		return X * other.X + Y * other.Y;
	}

	/// <summary>
	/// Z-component of the 3D cross product, positive when b lies counterclockwise of a; for example
	/// (1, 0) × (0, 1) = 1.
	/// </summary>
	public static float Cross(Float2 a, Float2 b)
	{
		return a.X * b.Y - a.Y * b.X;
	}

	public static float Dot(Float2 a, Float2 b)
	{
		return a.Dot(b);
	}

	/// <summary>
	/// Rotates in place by angle in radians; the old X is saved because X is overwritten before Y
	/// is computed. (1, 0) rotated by π/2 becomes about (0, 1).
	/// </summary>
	public void Rotate(float angle)
	{
		float x = X;
		X = (float)Math.Cos(angle) * x - (float)Math.Sin(angle) * Y;
		Y = (float)Math.Sin(angle) * x + (float)Math.Cos(angle) * Y;
	}

	public static Float2 Normalized(Float2 a)
	{
		float num = a.Length();
		return new Float2(a.X / num, a.Y / num);
	}

	public static float DistanceSquared(Float2 a, Float2 b)
	{
		Float2 @float = b - a;
		return @float.X * @float.X + @float.Y * @float.Y;
	}

	/// <summary>
	/// Divides by the current length in place; a zero vector gives 0/0, so both components become
	/// NaN.
	/// </summary>
	public void Normalize()
	{
		float num = Length();
		X /= num;
		Y /= num;
	}

	/// <summary>
	/// Signed turn at center between the directions start→center and center→end, in radians, with
	/// left turns positive. For (0,0), (1,0), (1,1): a = (1,0), b = (0,1), acos(0) = π/2, cross =
	/// 1, so the result is π/2.
	/// </summary>
	public static float Angle(Float2 start, Float2 center, Float2 end)
	{
		Float2 a = Normalized(center - start);
		Float2 b = Normalized(end - center);
		float num = (float)Math.Acos(a.Dot(b));
		if (!(Cross(a, b) < 0f))
		{
			return num;
		}
		return 0f - num;
	}

	/// <summary>
	/// Splits at the first space and parses both halves with the invariant culture, so "1.5 2"
	/// gives (1.5, 2). No space, a bad number or null input all end in the ArgumentException below,
	/// because any parse error is swallowed first.
	/// </summary>
	public static Float2 Parse(string str)
	{
		try
		{
			int num = str.IndexOf(' ');
			if (num != -1)
			{
				float x = float.Parse(str.Substring(0, num), NumberFormatInfo.InvariantInfo);
				float y = float.Parse(str.Substring(num + 1, str.Length - (num + 1)), NumberFormatInfo.InvariantInfo);
				return new Float2(x, y);
			}
		}
		catch
		{
		}
		throw new ArgumentException("Unable parse " + str + " to Double2");
	}
}
