/// <summary>
/// Holds a four-component double-precision vector in mutable public fields and gives it
/// componentwise arithmetic, exact equality, linear interpolation, invariant-culture text
/// conversion both ways, a single-precision conversion and swizzle properties. The swizzles read X,
/// Y and Z in permuted order, and the six with distinct components can also write them. W takes no
/// part in any swizzle. Every operator builds a new value and leaves its operands unchanged.
/// </summary>
public struct Vector4D
{
	public double X;

	public double Y;

	public double Z;

	public double W;

	/// <summary>
	/// Characters that Parse splits its input on.
	/// </summary>
	private static char[] separators;

	public Vector4D(double x, double y, double z, double w)
	{
		X = x;
		Y = y;
		Z = z;
		W = w;
	}

	/// <summary>
	/// Copies X, Y and Z from the three-component vector and adds the given W; XYZ reads the first
	/// three back.
	/// </summary>
	public Vector4D(Vector3D xyz, double w)
	{
		X = xyz.X;
		Y = xyz.Y;
		Z = xyz.Z;
		W = w;
	}

	public static Vector4D Zero()
	{
		return new Vector4D(0.0, 0.0, 0.0, 0.0);
	}

	/// <summary>
	/// Each component is formatted with the invariant culture, so the decimal point does not follow
	/// the current locale, and the same decoded separator goes between each pair.
	/// </summary>
	public override string ToString()
	{
		return string.Concat(new string[7]
		{
			X.ToString(NumberFormats.Invariant),
			StringResolver.Decode(344073742),
			Y.ToString(NumberFormats.Invariant),
			StringResolver.Decode(344073742),
			Z.ToString(NumberFormats.Invariant),
			StringResolver.Decode(344073742),
			W.ToString(NumberFormats.Invariant)
		});
	}

	/// <summary>
	/// Uses the same layout as ToString but applies the given numeric format to every component;
	/// for example, format "F2" on X = 1.5 gives "1.50".
	/// </summary>
	public string ToFormattedString(string format)
	{
		return string.Concat(new string[7]
		{
			X.ToString(format, NumberFormats.Invariant),
			StringResolver.Decode(344073742),
			Y.ToString(format, NumberFormats.Invariant),
			StringResolver.Decode(344073742),
			Z.ToString(format, NumberFormats.Invariant),
			StringResolver.Decode(344073742),
			W.ToString(format, NumberFormats.Invariant)
		});
	}

	/// <summary>
	/// Narrows each component to float, which loses precision beyond about seven significant
	/// digits; magnitudes outside the float range become infinity.
	/// </summary>
	public Vector4 ToVector4F()
	{
		return new Vector4((float)X, (float)Y, (float)Z, (float)W);
	}

	[ContractMarker]
	public Double2 XY
	{
		get
		{
			return new Double2(X, Y);
		}
		set
		{
			X = value.X;
			Y = value.Y;
		}
	}

	[ContractMarker]
	public Double2 XZ
	{
		get
		{
			return new Double2(X, Z);
		}
		// Writes value.X into X and value.Y into Z, matching the getter's order; the reversed
		// swizzles below write in their own order.
		set
		{
			X = value.X;
			Z = value.Y;
		}
	}

	[ContractMarker]
	public Double2 YX
	{
		get
		{
			return new Double2(Y, X);
		}
		set
		{
			Y = value.X;
			X = value.Y;
		}
	}

	[ContractMarker]
	public Double2 YZ
	{
		get
		{
			return new Double2(Y, Z);
		}
		set
		{
			Y = value.X;
			Z = value.Y;
		}
	}

	[ContractMarker]
	public Double2 ZX
	{
		get
		{
			return new Double2(Z, X);
		}
		set
		{
			Z = value.X;
			X = value.Y;
		}
	}

	[ContractMarker]
	public Double2 ZY
	{
		get
		{
			return new Double2(Z, Y);
		}
		set
		{
			Z = value.X;
			Y = value.Y;
		}
	}

	/// <summary>
	/// Swizzles that repeat a component are read-only, since one field cannot take two values.
	/// </summary>
	[ContractMarker]
	public Double2 XX => new Double2(X, X);

	[ContractMarker]
	public Double2 YY => new Double2(Y, Y);

	[ContractMarker]
	public Double2 ZZ => new Double2(Z, Z);

	[ContractMarker]
	public Vector3D XYZ => new Vector3D(X, Y, Z);

	[ContractMarker]
	public Vector3D XZY => new Vector3D(X, Z, Y);

	[ContractMarker]
	public Vector3D YZX => new Vector3D(Y, Z, X);

	[ContractMarker]
	public Vector3D YXZ => new Vector3D(Y, X, Z);

	[ContractMarker]
	public Vector3D ZXY => new Vector3D(Z, X, Y);

	[ContractMarker]
	public Vector3D ZYX => new Vector3D(Z, Y, X);

	[ContractMarker]
	public Vector3D XXY => new Vector3D(X, X, Y);

	[ContractMarker]
	public Vector3D XYX => new Vector3D(X, Y, X);

	[ContractMarker]
	public Vector3D YXX => new Vector3D(Y, X, X);

	[ContractMarker]
	public Vector3D XXZ => new Vector3D(X, X, Z);

	[ContractMarker]
	public Vector3D XZX => new Vector3D(X, Z, X);

	[ContractMarker]
	public Vector3D ZXX => new Vector3D(Z, X, X);

	[ContractMarker]
	public Vector3D YYX => new Vector3D(Y, Y, X);

	[ContractMarker]
	public Vector3D YXY => new Vector3D(Y, X, Y);

	[ContractMarker]
	public Vector3D XYY => new Vector3D(X, Y, Y);

	[ContractMarker]
	public Vector3D YYZ => new Vector3D(Y, Y, Z);

	[ContractMarker]
	public Vector3D YZY => new Vector3D(Y, Z, Y);

	[ContractMarker]
	public Vector3D ZYY => new Vector3D(Z, Y, Y);

	[ContractMarker]
	public Vector3D ZZX => new Vector3D(Z, Z, X);

	[ContractMarker]
	public Vector3D ZXZ => new Vector3D(Z, X, Z);

	[ContractMarker]
	public Vector3D XZZ => new Vector3D(X, Z, Z);

	[ContractMarker]
	public Vector3D ZZY => new Vector3D(Z, Z, Y);

	[ContractMarker]
	public Vector3D ZYZ => new Vector3D(Z, Y, Z);

	[ContractMarker]
	public Vector3D YZZ => new Vector3D(Y, Z, Z);

	public static Vector4D operator +(Vector4D left, Vector4D right)
	{
		return new Vector4D(left.X + right.X, left.Y + right.Y, left.Z + right.Z, left.W + right.W);
	}

	public static Vector4D operator -(Vector4D left, Vector4D right)
	{
		return new Vector4D(left.X - right.X, left.Y - right.Y, left.Z - right.Z, left.W - right.W);
	}

	/// <summary>
	/// Subtracting from 0.0 instead of negating means a +0.0 component stays +0.0 rather than
	/// becoming -0.0.
	/// </summary>
	public static Vector4D operator -(Vector4D vector)
	{
		return new Vector4D(0.0 - vector.X, 0.0 - vector.Y, 0.0 - vector.Z, 0.0 - vector.W);
	}

	public static Vector4D operator *(Vector4D vector, double scalar)
	{
		return new Vector4D(vector.X * scalar, vector.Y * scalar, vector.Z * scalar, vector.W * scalar);
	}

	public static Vector4D operator *(double scalar, Vector4D vector)
	{
		return new Vector4D(vector.X * scalar, vector.Y * scalar, vector.Z * scalar, vector.W * scalar);
	}

	/// <summary>
	/// Values of any other type give false; a Vector4D is compared through ==.
	/// </summary>
	public override bool Equals(object obj)
	{
		if (!(obj is Vector4D))
		{
			return false;
		}
		return this == (Vector4D)obj;
	}

	/// <summary>
	/// Compares the components exactly, with no tolerance, and because NaN never equals NaN, a
	/// vector holding NaN is not equal to itself, even through Equals.
	/// </summary>
	public static bool operator ==(Vector4D left, Vector4D right)
	{
		if (left.X == right.X && left.Y == right.Y && left.Z == right.Z)
		{
			return left.W == right.W;
		}
		return false;
	}

	/// <summary>
	/// This is the exact negation of ==: it returns false only when all four components compare
	/// equal.
	/// </summary>
	public static bool operator !=(Vector4D left, Vector4D right)
	{
		if (left.X == right.X && left.Y == right.Y && left.Z == right.Z)
		{
			return left.W != right.W;
		}
		return true;
	}

	public override int GetHashCode()
	{
		return X.GetHashCode() ^ Y.GetHashCode() ^ Z.GetHashCode() ^ W.GetHashCode();
	}

	/// <summary>
	/// amount is not clamped: 0 gives from, 1 gives to, and values outside 0..1 extrapolate; from
	/// (0,0,0,0) to (4,8,0,0) with amount 0.25 gives (1,2,0,0).
	/// </summary>
	public static Vector4D Lerp(Vector4D from, Vector4D to, double amount)
	{
		return from * (1.0 - amount) + to * amount;
	}

	/// <summary>
	/// Needs at least four parts after splitting, and any parts past the fourth are ignored. Any
	/// failure inside the try, such as too few parts, a non-numeric part or null text, is caught
	/// and rethrown as one ArgumentException that contains the input text.
	/// </summary>
	public static Vector4D Parse(string text)
	{
		try
		{
			Vector4D result = default(Vector4D);
			string[] parts = text.Split(separators);
			result.X = double.Parse(parts[0], NumberFormats.Invariant);
			result.Y = double.Parse(parts[1], NumberFormats.Invariant);
			result.Z = double.Parse(parts[2], NumberFormats.Invariant);
			result.W = double.Parse(parts[3], NumberFormats.Invariant);
			return result;
		}
		catch
		{
		}
		throw new System.ArgumentException(StringResolver.Decode(344112012) + text + StringResolver.Decode(344111681));
	}
}
