/*
 * Wraps the Win32 credential store's write, read and delete calls for a target name, turning
 * failures into Win32Exception with the native error code. Reading returns null both when no entry
 * exists for the target and when the native record cannot be converted to a NetworkCredential.
 * Deleting only targets Generic-type entries.
 */
using System;
using System.Runtime.InteropServices;

[System.Runtime.InteropServices.ComVisible(false)]
public static class CredentialManager
{
    /// <summary>
    /// Values are cast straight to the native type in ReadCredential, so each number is what the
    /// native call receives.
    /// </summary>
    public enum CredentialType : uint
    {
        Generic = 1,

        Windows = 2,

        CertificateBased = 3
    }
    /// <summary>
    /// The target string is stored as the target name field of the record; a failed write throws with
    /// the Win32 error code instead of returning false.
    /// </summary>
    public static bool StoreCredential(string target, System.Net.NetworkCredential credential)
    {
        CredentialRecord record = new CredentialRecord(credential);
        // The record is marked with the Enterprise kind before conversion.
        record.TargetName = target;
        record.CredentialType = NativeCredentials.CredentialKind.Enterprise;
        NativeCredentials.Credential native = record.ToNative();
        if (NativeCredentials.CredWriteW(
        ref native, 0))
        {
            return true;
        }
        int error = System.Runtime.InteropServices.Marshal.GetLastWin32Error();
        throw new System.ComponentModel.Win32Exception(error,
        string.Format(StringResolver.Decode(344073856), error, target));
    }
    public static System.Net.NetworkCredential ReadCredential(string target,
    CredentialManager.CredentialType type)
    {
        System.Net.NetworkCredential result;
        System.IntPtr pointer;
        if (!NativeCredentials.CredReadW(target,
        (NativeCredentials.CredentialType)type, 0,
        out pointer))
        {
            int error = System.Runtime.InteropServices.Marshal.GetLastWin32Error();
            // Error 1168 is the one failure code that returns null instead of throwing.
            if (error == 1168)
            {
                return null;
            }
            throw new System.ComponentModel.Win32Exception(error,
            string.Format(StringResolver.Decode(344073972), error, target, type));
        }
        try
        {
            // The handle is disposed once the structure has been converted.
            using (SafeStructHandle handle = new SafeStructHandle(pointer))
            {
                result = CredentialExtensions.ToNetworkCredential(handle.ToStructure());
            }
        }
        catch (System.Exception)
        {
            // Any exception during conversion also yields null, so callers cannot tell it apart
            // from a missing entry.
            result = null;
        }
        return result;
    }
    public static bool DeleteCredential(string target)
    {
        // Only a Generic-type entry for the target is deleted. Any other failure throws with the
        // error code.
        if (NativeCredentials.CredDeleteW(target,
        NativeCredentials.CredentialType.Generic, 0))
        {
            return true;
        }
        int error = System.Runtime.InteropServices.Marshal.GetLastWin32Error();
        throw new System.ComponentModel.Win32Exception(error,
        string.Format(StringResolver.Decode(344073556), error, target));
    }
}
