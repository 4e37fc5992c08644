using System;

// Integer Struct
internal struct Cell
{
	public long X, Y;
	public Cell(Cell a)   { X = a.X; Y = a.Y; }
	public Cell(long a, long b) { X = a; Y = b; }
	/// <summary>
	/// Math.Round rounds halves to even, so (2.5, 3.5) becomes (2, 4).
	/// </summary>
	public Cell(double a, double b) { X = (long)Math.Round(a); Y = (long)Math.Round(b); }
	public Cell(Vector22 a)   { X = (long)Math.Round(a.X); Y = (long)Math.Round(a.Y); }
	public Cell(Cell a, double b) { X = (long)Math.Round(a.X * b); Y = (long)Math.Round(a.Y * b); }
	public Cell(Vector22 a, double b) { X = (long)Math.Round(a.X * b); Y = (long)Math.Round(a.Y * b); }

	public static bool operator==(Cell a, Cell b) { return (a.X == b.X) && (a.Y == b.Y); }

	public static bool operator!=(Cell a, Cell b) { return (a.X != b.X) || (a.Y != b.Y); }

	public static Cell operator+(Cell a, Cell b) { return new Cell(a.X + b.X, a.Y + b.Y); }

	public static Cell operator-(Cell a, Cell b) { return new Cell(a.X - b.X, a.Y - b.Y); }

	public override string ToString()
	{ return string.Format(@"({0},{1})", X, Y); }

	public override bool Equals(object a)
	{ return a != null && a is Cell ? this == (Cell)a : false; }

	/// <summary>
	/// A constant hash stays consistent with ==, and every cell falls into one hash bucket.
	/// </summary>
	public override int GetHashCode() { return 0; }
}

// Custom 64bit Integer
internal struct MarkerInfo
{
	public uint Primary, Secondary;
	public MarkerInfo(uint A, uint B, bool Flag = false)
	{
		Primary = A;
		Secondary = B;

		// With Flag set, each byte of Secondary other than 0xFF loses its two low bits, so
		// 0x12FF0307 becomes 0x10FF0004. Subtracting the masked bits clears them without a borrow.
		if(!Flag) { return; }

		uint m = 0x00000003;

		for(int i = 0; i <= 24; i += 8)
		{
			if(((Secondary >> i) & 0xFF) != 0xFF)
			{ Secondary -= Secondary & m; }

			m <<= 8;
		}
	}
}
