/*
 * Puts a rounding layer around the aix base so callers can pass floating-point paths. Inputs are
 * scaled by 10^decimals through qf before they reach the base, and results are scaled back by the
 * inverse. The Write methods add paths as Subject or Clip, open or closed. The TryReadRounded
 * overloads run an operation, turn any exception into false and call ixf whether the run succeeded
 * or failed. Results go either to lists of closed and open paths or to a tree plus a list of open
 * paths.
 */
using System.Runtime.CompilerServices;
using Autodesk.Revit.DB;


[Nullable(0)]
[NullableContext(1)]
internal sealed class RoundedGeometryCodec : aix
{
	private readonly double scale;

	private readonly double inverseScale;

	private readonly string rangeMessage = StringTable.cxg(-417501096);

	public RoundedGeometryCodec(int decimals = 2)
	{
		// The decimals value must lie between -8 and 8. For example, decimals 2 gives scale 100
		// and inverseScale 0.01, so a coordinate of 1.25 reaches the base as 125 and comes back as
		// 1.25.
		if (decimals < -8 || decimals > 8)
		{
			throw new pg(rangeMessage);
		}
		scale = System.Math.Pow(10.0, decimals);
		inverseScale = 1.0 / scale;
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public void WriteRounded(LineCollection lines, CacheOptions options, bool closed)
	{
		ixq(qf.eyk(lines, scale), options, closed);
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public void WriteRoundedList(ce paths, CacheOptions options, bool closed)
	{
		ixr(qf.eyl(paths, scale), options, closed);
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public void WriteSegment(LineCollection lines)
	{
		WriteRounded(lines, CacheOptions.Subject, false);
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public void WriteSegmentClosed(LineCollection lines)
	{
		WriteRounded(lines, CacheOptions.Subject, true);
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public void WriteSegmentAlt(LineCollection lines)
	{
		WriteRounded(lines, CacheOptions.Clip, false);
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public void WriteSegment(ce paths)
	{
		WriteRoundedList(paths, CacheOptions.Subject, false);
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public void WriteSegmentClosed(ce paths)
	{
		WriteRoundedList(paths, CacheOptions.Subject, true);
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public void WriteSegmentAlt(ce paths)
	{
		WriteRoundedList(paths, CacheOptions.Clip, false);
	}

	public bool TryReadRounded(aka operation, wn fillType, ce closedPaths, ce openPaths)
	{
		BuildingLogList closedResult = new BuildingLogList(0);
		BuildingLogList openResult = new BuildingLogList(0);
		bool succeeded = true;
		// The output lists are cleared first, so a failed run leaves them empty.
		closedPaths.Clear();
		openPaths.Clear();
		try
		{
			iyo(operation, fillType);
			jaa(closedResult, openResult);
		}
		catch
		{
			// Any exception thrown by iyo or jaa is swallowed here and reported as false.
			succeeded = false;
		}
		// ixf is called after the run whether or not it failed.
		ixf();
		if (!succeeded)
		{
			return false;
		}
		closedPaths.Capacity = closedResult.Count;
		foreach (ItemCollection item in closedResult)
		{
			closedPaths.Add(qf.eym(item, inverseScale));
		}
		openPaths.Capacity = openResult.Count;
		foreach (ItemCollection item in openResult)
		{
			openPaths.Add(qf.eym(item, inverseScale));
		}
		return true;
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public bool TryReadRounded(aka operation, wn fillType, ce closedPaths)
	{
		// Passes a throwaway list, so open-path results are discarded.
		return TryReadRounded(operation, fillType, closedPaths, new ce(0));
	}

	public bool TryReadRounded(aka operation, wn fillType, pm tree, ce openPaths)
	{
		tree.fhv();
		openPaths.Clear();
		ivs = true;
		// The tree is given the scale before the run.
		tree.dpx(scale);
		BuildingLogList openResult = new BuildingLogList(0);
		bool succeeded = true;
		try
		{
			iyo(operation, fillType);
			jae(tree, openResult);
		}
		catch
		{
			succeeded = false;
		}
		ixf();
		if (!succeeded)
		{
			return false;
		}
		// Open paths are added only when the run produced any.
		if (openResult.Count > 0)
		{
			openPaths.Capacity = openResult.Count;
			foreach (ItemCollection item in openResult)
			{
				openPaths.Add(qf.eym(item, inverseScale));
			}
		}
		return true;
	}

	public bool TryReadRounded(aka operation, wn fillType, pm tree)
	{
		return TryReadRounded(operation, fillType, tree, new ce(0));
	}
}
