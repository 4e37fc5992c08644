using System;
using System.Runtime.InteropServices;
using Microsoft.Win32.SafeHandles;

/// <summary>
/// Owns the buffer that CredRead returns and frees it with CredFree when disposed.
/// </summary>
internal sealed class CredentialBuffer : CriticalHandleZeroOrMinusOneIsInvalid
{
    public CredentialBuffer(IntPtr pointer)
    {
        SetHandle(pointer);
    }

    public CredentialRecord GetCredential()
    {
        if (IsInvalid)
        {
            throw new InvalidOperationException(StringResolver.Decode(344073652));
        }
        return new CredentialRecord((CredentialNative.CredentialData)Marshal.PtrToStructure(handle, typeof(CredentialNative.CredentialData)));
    }

    protected override bool ReleaseHandle()
    {
        return CredentialNative.CredFree(handle);
    }
}
