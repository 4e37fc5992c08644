using System;

public struct FloatVector3
{
	public float X;
	public float Y;
	public float Z;

	private static char[] separator = { ',', ' ' };

	public FloatVector3(float x_, float y_, float z_)
	{
		X = x_;
		Y = y_;
		Z = z_;
	}

	public FloatVector3(FloatPoint p, float third)
	{
		X = (float)p.X;
		Y = (float)p.Y;
		Z = third;
	}

	public static FloatVector3 Zero()
	{
		return new FloatVector3(0, 0, 0);
	}

	public override string ToString()
	{
		return X.ToString(Cultures.Invariant) + "," + Y.ToString(Cultures.Invariant) + "," + Z.ToString(Cultures.Invariant);
	}

	public string ToFormattedString(string format)
	{
		return X.ToString(format, Cultures.Invariant) + "," + Y.ToString(format, Cultures.Invariant) + "," + Z.ToString(format, Cultures.Invariant);
	}

	public Vector3D ToDoubleVector3()
	{
		return new Vector3D(X, Y, Z);
	}

	/// <summary>
	/// The x and y coordinate values as a FloatPoint.
	/// </summary>
	[Swizzle]
	public FloatPoint Xy
	{
		get
		{
			return new FloatPoint(X, Y);
		}
		set
		{
			X = value.X;
			Y = value.Y;
		}
	}

	/// <summary>
	/// The x and z coordinate values as a FloatPoint.
	/// </summary>
	[Swizzle]
	public FloatPoint Xz
	{
		get
		{
			return new FloatPoint(X, Z);
		}
		set
		{
			X = value.X;
			Z = value.Y;
		}
	}

	/// <summary>
	/// The y and x coordinate values as a FloatPoint.
	/// </summary>
	[Swizzle]
	public FloatPoint Yx
	{
		get
		{
			return new FloatPoint(Y, X);
		}
		set
		{
			Y = value.X;
			X = value.Y;
		}
	}

	/// <summary>
	/// The y and z coordinate values as a FloatPoint.
	/// </summary>
	[Swizzle]
	public FloatPoint Yz
	{
		get
		{
			return new FloatPoint(Y, Z);
		}
		set
		{
			Y = value.X;
			Z = value.Y;
		}
	}

	/// <summary>
	/// The z and x coordinate values as a FloatPoint.
	/// </summary>
	[Swizzle]
	public FloatPoint Zx
	{
		get
		{
			return new FloatPoint(Z, X);
		}
		set
		{
			Z = value.X;
			X = value.Y;
		}
	}

	/// <summary>
	/// The z and y coordinate values as a FloatPoint.
	/// </summary>
	[Swizzle]
	public FloatPoint Zy
	{
		get
		{
			return new FloatPoint(Z, Y);
		}
		set
		{
			Z = value.X;
			Y = value.Y;
		}
	}

	[Swizzle]
	public FloatPoint Xx
	{
		get
		{
			return new FloatPoint(X, X);
		}
	}
	[Swizzle]
	public FloatPoint Yy
	{
		get
		{
			return new FloatPoint(Y, Y);
		}
	}
	[Swizzle]
	public FloatPoint Zz
	{
		get
		{
			return new FloatPoint(Z, Z);
		}
	}

	/// <summary>
	/// The x, y, and z coordinate values as a FloatVector3.
	/// </summary>
	[Swizzle]
	public FloatVector3 Xyz { get { return new FloatVector3(X, Y, Z); } }

	/// <summary>
	/// The x, z, and y coordinate values as a FloatVector3.
	/// </summary>
	[Swizzle]
	public FloatVector3 Xzy { get { return new FloatVector3(X, Z, Y); } }

	/// <summary>
	/// The y, z, and x coordinate values as a FloatVector3.
	/// </summary>
	[Swizzle]
	public FloatVector3 Yzx { get { return new FloatVector3(Y, Z, X); } }

	/// <summary>
	/// The y, x, and z coordinate values as a FloatVector3.
	/// </summary>
	[Swizzle]
	public FloatVector3 Yxz { get { return new FloatVector3(Y, X, Z); } }

	/// <summary>
	/// The z, x, and y coordinate values as a FloatVector3.
	/// </summary>
	[Swizzle]
	public FloatVector3 Zxy { get { return new FloatVector3(Z, X, Y); } }

	/// <summary>
	/// The z, y, and x coordinate values as a FloatVector3.
	/// </summary>
	[Swizzle]
	public FloatVector3 Zyx { get { return new FloatVector3(Z, Y, X); } }

	[Swizzle]
	public FloatVector3 Xxy { get { return new FloatVector3(X, X, Y); } }
	[Swizzle]
	public FloatVector3 Xyx { get { return new FloatVector3(X, Y, X); } }
	[Swizzle]
	public FloatVector3 Yxx { get { return new FloatVector3(Y, X, X); } }
	[Swizzle]
	public FloatVector3 Xxz { get { return new FloatVector3(X, X, Z); } }
	[Swizzle]
	public FloatVector3 Xzx { get { return new FloatVector3(X, Z, X); } }
	[Swizzle]
	public FloatVector3 Zxx { get { return new FloatVector3(Z, X, X); } }
	[Swizzle]
	public FloatVector3 Yyx { get { return new FloatVector3(Y, Y, X); } }
	[Swizzle]
	public FloatVector3 Yxy { get { return new FloatVector3(Y, X, Y); } }
	[Swizzle]
	public FloatVector3 Xyy { get { return new FloatVector3(X, Y, Y); } }
	[Swizzle]
	public FloatVector3 Yyz { get { return new FloatVector3(Y, Y, Z); } }
	[Swizzle]
	public FloatVector3 Yzy { get { return new FloatVector3(Y, Z, Y); } }
	[Swizzle]
	public FloatVector3 Zyy { get { return new FloatVector3(Z, Y, Y); } }
	[Swizzle]
	public FloatVector3 Zzx { get { return new FloatVector3(Z, Z, X); } }
	[Swizzle]
	public FloatVector3 Zxz { get { return new FloatVector3(Z, X, Z); } }
	[Swizzle]
	public FloatVector3 Xzz { get { return new FloatVector3(X, Z, Z); } }
	[Swizzle]
	public FloatVector3 Zzy { get { return new FloatVector3(Z, Z, Y); } }
	[Swizzle]
	public FloatVector3 Zyz { get { return new FloatVector3(Z, Y, Z); } }
	[Swizzle]
	public FloatVector3 Yzz { get { return new FloatVector3(Y, Z, Z); } }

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

	public static FloatVector3 operator *(float a, FloatVector3 b)
	{
		return new FloatVector3(b.X * a, b.Y * a, b.Z * a);
	}

	public override bool Equals(object obj)
	{
		if (!(obj is FloatVector3)) return false;
		return this == (FloatVector3)obj;
	}

	public static bool operator ==(FloatVector3 a, FloatVector3 b)
	{
		if (a.X != b.X
			|| a.Y != b.Y
			|| a.Z != b.Z) return false;
		return true;
	}

	public static bool operator !=(FloatVector3 a, FloatVector3 b)
	{
		if (a.X != b.X
			|| a.Y != b.Y
			|| a.Z != b.Z) return true;
		return false;
	}

	public override int GetHashCode()
	{
		return X.GetHashCode() ^ Y.GetHashCode() ^ Z.GetHashCode();
	}

	public float LengthSquared()
	{
		return X * X + Y * Y + Z * Z;
	}

	public float Length()
	{
		return (float)Math.Sqrt(X * X + Y * Y + Z * Z);
	}

	/// <summary>
	/// Computes the squared euclidian distance between this vector and another.
	/// </summary>
	/// <param name="a"></param>
	/// <returns></returns>
	public float DistanceSquared(FloatVector3 a)
	{
		return (a - this).LengthSquared();
	}

	/// <summary>
	/// Computes the euclidian distance (2-norm) between this vector and another.
	/// </summary>
	/// <param name="a"></param>
	/// <returns></returns>
	public float Distance(FloatVector3 a)
	{
		return (a - this).Length();
	}

	public float Dot(FloatVector3 a)
	{
		return X * a.X + Y * a.Y + Z * a.Z;
	}

	public static float Dot(FloatVector3 a, FloatVector3 b)
	{
		return a.Dot(b);
	}

	public static FloatVector3 Cross(FloatVector3 a, FloatVector3 b)
	{
		return new FloatVector3(a.Y * b.Z - a.Z * b.Y, a.Z * b.X - a.X * b.Z, a.X * b.Y - a.Y * b.X);
	}

	public static void CrossInto(FloatVector3 a, FloatVector3 b, ref FloatVector3 result)
	{
		result.X = a.Y * b.Z - a.Z * b.Y;
		result.Y = a.Z * b.X - a.X * b.Z;
		result.Z = a.X * b.Y - a.Y * b.X;
	}

	public static FloatVector3 Normalized(FloatVector3 a)
	{
		float b = 1.0f / a.Length();
		return new FloatVector3(a.X * b, a.Y * b, a.Z * b);
	}

	public FloatVector3 Normalize()
	{
		float b = 1.0f / Length();
		X *= b;
		Y *= b;
		Z *= b;
		return this;
	}

	public static FloatVector3 Lerp(
	 FloatVector3 a,
	 FloatVector3 b,
	  float k)
	{
		return (1.0f - k) * a + k * b;
	}

	/// <summary>Returns the component-wise minimum of a pair of vectors.</summary>
	public static FloatVector3 Min(FloatVector3 a, FloatVector3 b)
	{
		return new FloatVector3(Math.Min(a.X, b.X), Math.Min(a.Y, b.Y), Math.Min(a.Z, b.Z));
	}

	/// <summary>Returns the component-wise maximum of a pair of vectors.</summary>
	public static FloatVector3 Max(FloatVector3 a, FloatVector3 b)
	{
		return new FloatVector3(Math.Max(a.X, b.X), Math.Max(a.Y, b.Y), Math.Max(a.Z, b.Z));
	}

	public bool IsInvalid()
	{
		return float.IsNaN(X) || float.IsInfinity(X) || float.IsNaN(Y) || float.IsInfinity(Y)
			|| float.IsNaN(Z) || float.IsInfinity(Z);
	}

	public static FloatVector3 Parse(string s)
	{
		try
		{
			string[] e = s.Split(separator, StringSplitOptions.RemoveEmptyEntries);

			return new FloatVector3(
				float.Parse(e[0], Cultures.Invariant),
				float.Parse(e[1], Cultures.Invariant),
				float.Parse(e[2], Cultures.Invariant));
		}
		catch
		{
		}

		throw new ArgumentException("Invalid string conversion: \"" + s + "\"" + Environment.NewLine
			+ "Must be three numbers, separated by , and/or a space.");
	}
}
