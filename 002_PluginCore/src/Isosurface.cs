using System;
using System.Runtime.CompilerServices;

internal sealed class ClipEngine : SenderBase
{
	readonly double mvscale, imvscale;
	readonly string rangeMessage = $"Precision must be [{-8}..{8}]!";

	/// <summary>
	/// Precision P sets the reciprocal scales mvscale and imvscale; P = 2 gives 100 and 0.01.
	/// Inputs are submitted with mvscale and results are returned with imvscale. A P outside -8..8
	/// throws.
	/// </summary>
	public ClipEngine(int P = 2)
	{
		if(P < -8 || P > 8)
		{ throw new ic(rangeMessage); }
		mvscale  = Math.Pow(10d, P); // double
		imvscale = 1d / mvscale;     // double
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public void SubmitScaled(FixedCellList a, ClipRole r, bool e)
	{ jes(ListOps.kez(a, mvscale), r, e); }

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public void SubmitScaledPath(TextRunList a, ClipRole r, bool e)
	{ jet(ListOps.kfa(a, mvscale), r, e); }

	[MethodImpl(MethodImplOptions.AggressiveInlining)] public void SubmitPoint(FixedCellList a)
	{ SubmitScaled(a, ClipRole.Subject, false); }

	[MethodImpl(MethodImplOptions.AggressiveInlining)] public void SubmitPointFlagged(FixedCellList a)
	{ SubmitScaled(a, ClipRole.Subject, true); }

	[MethodImpl(MethodImplOptions.AggressiveInlining)] public void SubmitPointTyped(FixedCellList a)
	{ SubmitScaled(a, ClipRole.Clip, false); }

	[MethodImpl(MethodImplOptions.AggressiveInlining)] public void SubmitPoint(TextRunList a)
	{ SubmitScaledPath(a, ClipRole.Subject, false); }

	[MethodImpl(MethodImplOptions.AggressiveInlining)] public void SubmitPointFlagged(TextRunList a)
	{ SubmitScaledPath(a, ClipRole.Subject, true); }

	[MethodImpl(MethodImplOptions.AggressiveInlining)] public void SubmitPointTyped(TextRunList a)
	{ SubmitScaledPath(a, ClipRole.Clip, false); }

	/// <summary>
	/// Both outputs are cleared first, so they stay empty when the run fails. Any exception from
	/// the run becomes a false result.
	/// </summary>
	public bool TryRun(ClipOperation T, ClipMode M, TextRunList V, TextRunList N)
	{
		Block I = new Block(0);
		Block J = new Block(0);
		bool v = true;

		V.Clear();
		N.Clear();

		try
		{ jfq(T, M); jhc(I, J); }
		catch { v = false; }

		// Runs on success and on failure alike, before the early return.
		jeh();

		if(!v) { return false; }

		V.Capacity = I.Count;
		foreach(Line2 a in I)
		{ V.Add(ListOps.kfb(a, imvscale)); }

		N.Capacity = J.Count;
		foreach(Line2 a in J)
		{ N.Add(ListOps.kfb(a, imvscale)); }

		return true;
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public bool TryRun(ClipOperation T, ClipMode M, TextRunList V)
	{ return TryRun(T, M, V, new TextRunList(0)); }

	public bool TryRun(ClipOperation T, ClipMode M, ScalarSource V, TextRunList N)
	{
		V.frf();
		N.Clear();
		jcu = true;
		V.jnv(mvscale);

		Block I = new Block(0);
		bool v = true;

		try
		{ jfq(T, M); jhg(V, I); }
		catch { v = false; }

		jeh();

		if(!v) { return false; }

		// N stays empty, with its capacity untouched, when nothing comes back.
		if(I.Count > 0)
		{
			N.Capacity = I.Count;
			foreach(Line2 a in I)
			{ N.Add(ListOps.kfb(a, imvscale)); }
		}

		return true;
	}

	public bool TryRun(ClipOperation T, ClipMode M, ScalarSource V)
	{ return TryRun(T, M, V, new TextRunList(0)); }
}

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
