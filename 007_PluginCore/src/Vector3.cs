/*
 * A mutable three-float vector. Its static helpers take ref and out parameters so the struct is
 * not copied on each call. The indexer maps 0, 1 and 2 to X, Y and Z and throws
 * IndexOutOfRangeException for any other index.
 */
using System;

internal struct Vector3
{
	/// <summary>
	/// Never assigned, so it stays (0, 0, 0).
	/// </summary>
	public static readonly Vector3 Zero;

	public float X;

	public float Y;

	public float Z;

	public Vector3(float x, float y, float z)
	{
		this.X = x;
		this.Y = y;
		this.Z = z;
	}

	public float this[int index]
	{
		get
		{
			if (index == 0)
			{
				return this.X;
			}
			if (index == 1)
			{
				return this.Y;
			}
			if (index == 2)
			{
				return this.Z;
			}
			throw new IndexOutOfRangeException();
		}
		set
		{
			if (index == 0)
			{
				this.X = value;
				return;
			}
			if (index == 1)
			{
				this.Y = value;
				return;
			}
			if (index == 2)
			{
				this.Z = value;
				return;
			}
			throw new IndexOutOfRangeException();
		}
	}


	public static void Subtract(ref Vector3 left, ref Vector3 right, out Vector3 result)
	{
		result.X = left.X - right.X;
		result.Y = left.Y - right.Y;
		result.Z = left.Z - right.Z;
	}


	public static void Negate(ref Vector3 vector)
	{
		vector.X = -vector.X;
		vector.Y = -vector.Y;
		vector.Z = -vector.Z;
	}

	public static void Dot(ref Vector3 left, ref Vector3 right, out float result)
	{
		result = left.X * right.X + left.Y * right.Y + left.Z * right.Z;
	}

	/// <summary>
	/// Scales in place to unit length, e.g. (3, 0, 4) has squared length 25 and factor 1/5, giving
	/// (0.6, 0, 0.8).
	/// </summary>
	public static void Normalize(ref Vector3 vector)
	{
		float num = vector.X * vector.X + vector.Y * vector.Y + vector.Z * vector.Z;
		num = 1f / (float)Math.Sqrt((double)num);
		vector.X *= num;
		vector.Y *= num;
		vector.Z *= num;
	}

	/// <summary>
	/// Returns the index of the largest absolute component, with ties going to the lower index,
	/// e.g. (1, -3, 3): Y wins over X, and Z is not strictly larger than 3, so the result is 1.
	/// </summary>
	public static int DominantAxis(ref Vector3 vector)
	{
		int result = 0;
		if (Math.Abs(vector.Y) > Math.Abs(vector.X))
		{
			result = 1;
		}
		if (Math.Abs(vector.Z) > Math.Abs((result == 0) ? vector.X : vector.Y))
		{
			result = 2;
		}
		return result;
	}

	public override string ToString()
	{
		return string.Format(ResourceDecoder.GetString(1125838690), new object[]
		{
			this.X,
			this.Y,
			this.Z
		});
	}
}
