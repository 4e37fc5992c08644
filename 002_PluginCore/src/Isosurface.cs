/*
 * Wraps a clipping engine so callers work in doubles at a chosen decimal precision. Inputs are
 * scaled by 10^P and handed to jes or jet with a subject or clip role. Each TryRun clears its
 * outputs, runs the operation, calls jeh whether or not it failed, and passes each result to kfb
 * with the inverse factor.
 */
using System;
using System.Runtime.CompilerServices;

internal sealed class ClipEngine : SenderBase
{
	readonly double mvscale, imvscale;
	readonly string rangeMessage = $"Precision must be [{-8}..{8}]!";

	/// <summary>
	/// P must lie in -8..8; for example, P=2 gives mvscale 100 and imvscale 0.01.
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

	public bool TryRun(ClipOperation T, ClipMode M, TextRunList V, TextRunList N)
	{
		Block I = new Block(0);
		Block J = new Block(0);
		bool v = true;

		V.Clear();
		N.Clear();

		// Any exception becomes a false return with the outputs left empty, and jeh still runs
		// before that return.
		try
		{ jfq(T, M); jhc(I, J); }
		catch { v = false; }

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

	/// <summary>
	/// The second output goes to a throwaway list, so its results are discarded.
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public bool TryRun(ClipOperation T, ClipMode M, TextRunList V)
	{ return TryRun(T, M, V, new TextRunList(0)); }

	public bool TryRun(ClipOperation T, ClipMode M, ScalarSource V, TextRunList N)
	{
		V.frf();
		N.Clear();
		// This overload calls frf and jnv on V with the scale and sets jcu before running, then
		// collects results through jhg.
		jcu = true;
		V.jnv(mvscale);

		Block I = new Block(0);
		bool v = true;

		try
		{ jfq(T, M); jhg(V, I); }
		catch { v = false; }

		jeh();

		if(!v) { return false; }

		// With no results, N stays cleared.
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
