/*
 * Critical handle over a native pointer, where zero and -1 count as invalid. ReadStructure
 * marshals the pointer into a CredentialTarget, and release hands the pointer to
 * NativeCredApi.kbi.
 */
using System;
using System.Runtime.InteropServices;
using Microsoft.Win32.SafeHandles;

internal sealed class SafeStructHandle : CriticalHandleZeroOrMinusOneIsInvalid
{
	internal SafeStructHandle(IntPtr pointer)
	{
		SetHandle(pointer);
	}

	internal CredentialTarget ReadStructure()
	{
		if (IsInvalid)
		{
			throw new InvalidOperationException(StringTable.cxg(-417500662));
		}
		return new CredentialTarget((NativeCredApi.CredentialHandle)Marshal.PtrToStructure(handle, typeof(NativeCredApi.CredentialHandle)));
	}

	protected override bool ReleaseHandle()
	{
		if (IsInvalid)
		{
			return false;
		}
		NativeCredApi.kbi(handle);
		SetHandleAsInvalid();
		return true;
	}
}
