/*
 * An attribute carrying a byte array: the single-byte constructor wraps its flag in a one-element
 * array, while the array constructor stores the given array reference as it is.
 */
using System;

[AttributeUsage(AttributeTargets.Class | AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Event | AttributeTargets.Parameter | AttributeTargets.ReturnValue | AttributeTargets.GenericParameter, Inherited = false, AllowMultiple = false)]
[Embedded]
internal sealed class PayloadAttribute : Attribute
{
	public PayloadAttribute(byte flag)
	{
		this.Payload = new byte[]
		{
			flag
		};
	}

	public PayloadAttribute(byte[] flags)
	{
		this.Payload = flags;
	}

	public readonly byte[] Payload;
}
