/*
 * Custom attribute that records a numeric minimum and maximum as boxed objects. GetMinimum and
 * GetMaximum therefore still show whether a long or a ulong range was given, and several may be
 * stacked on one target.
 */
using System;

[AttributeUsage(AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Parameter | AttributeTargets.Delegate, AllowMultiple = true)]
public sealed class BoundsAttribute : Attribute
{
	private readonly object minimum;

	private readonly object maximum;

	public BoundsAttribute(long minimum, long maximum)
	{
		this.minimum = minimum;
		this.maximum = maximum;
	}

	public BoundsAttribute(ulong minimum, ulong maximum)
	{
		this.minimum = minimum;
		this.maximum = maximum;
	}

	public BoundsAttribute(long value)
	{
		// With a single value the range is one point: minimum and maximum share the same boxed
		// value.
		object boxed = value;
		maximum = boxed;
		minimum = boxed;
	}

	public BoundsAttribute(ulong value)
	{
		object boxed = value;
		maximum = boxed;
		minimum = boxed;
	}

	public object GetMinimum()
	{
		return minimum;
	}

	public object GetMaximum()
	{
		return maximum;
	}
}
