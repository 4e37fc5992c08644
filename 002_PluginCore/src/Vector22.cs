internal struct Vector22 {
	public double X;
	public double Y;
	public Vector22(Vector22 other) {
		X = other.X;
		Y = other.Y;
	}
	public Vector22(Cell cell) {
		X = cell.X;
		Y = cell.Y;
	}
	public Vector22(Vector22 other, double factor) {
		X = other.X * factor;
		Y = other.Y * factor;
	}
	public Vector22(Cell cell, double factor) {
		X = cell.X * factor;
		Y = cell.Y * factor;
	}
	public Vector22(long x, long y) {
		X = x;
		Y = y;
	}
	public Vector22(double x, double y) {
		X = x;
		Y = y;
	}
	[NullableContext(1)]
	public string Describe(int decimals) {
		string pattern = StringResolver.Decode(344073767);
		string format = string.Format(pattern, decimals, decimals);
		return string.Format(format, X, Y);
	}
	/// <summary>
	/// Equality is approximate: each component difference must be near zero.
	/// </summary>
	public static bool operator ==(Vector22 a, Vector22 b) {
		if (!Geometry.IsNearZero(a.X - b.X)) {
			return false;
		}
		return Geometry.IsNearZero(a.Y - b.Y);
	}
	public static bool operator !=(Vector22 a, Vector22 b) {
		if (!Geometry.IsNearZero(a.X - b.X)) {
			return true;
		}
		return !Geometry.IsNearZero(a.Y - b.Y);
	}
	[NullableContext(2)]
	public override bool Equals(object obj) {
		if (obj != null && obj is Vector22) {
			Vector22 other = (Vector22)obj;
			return this == other;
		}
		return false;
	}
	public void Negate() {
		X = -X;
		Y = -Y;
	}
	/// <summary>
	/// The hash is constant because near-equal vectors must hash the same; this makes every hashed
	/// lookup fall to Equals.
	/// </summary>
	public override int GetHashCode() {
		return 0;
	}
}
