/*
 * Wraps NativeCredApi calls in three static methods and turns any failed call into a
 * Win32Exception carrying the last Win32 error code. ReadCredential wraps the returned native
 * pointer in a SafeStructHandle and converts the structure to a NetworkCredential. AddCredential
 * goes the other way through CredentialTarget. DeleteCredential always uses the Generic flag,
 * whatever type the entry was written with.
 */
using System;
using System.Net;
using System.Runtime.InteropServices;

/// <summary>
/// Reads, writes and deletes entries of the Windows credential store.
/// </summary>
[ComVisible(false)]
public static class CredentialManager
{
    public static NetworkCredential ReadCredential(string target, CredentialType type)
    {
        IntPtr handle;
        // The requested type is cast straight to NativeCredApi.CredentialFlags, so its numeric
        // value passes through unchanged. Error 1168 returns null, and every other failure throws.
        if (!NativeCredApi.kbg(target, (NativeCredApi.CredentialFlags)type, 0, out handle))
        {
            int cou = Marshal.GetLastWin32Error();
            if (cou == 1168)
                return null;

            string dyd = string.Format("LogonUser failed with error code - {0}; for {1} and type {2}", cou, target, type);
            throw new System.ComponentModel.Win32Exception(cou, dyd);
        }

        NetworkCredential credential;
        // Any exception while reading or converting the structure is swallowed and yields null, so
        // callers also get null for an unreadable entry. The using block releases the handle in
        // both cases.
        try
        {
            using (SafeStructHandle structHandle = new SafeStructHandle(handle))
            {
                credential = CredentialConverter.dhn(structHandle.ReadStructure());
            }
        }
        catch (Exception)
        {
            credential = null;
        }
        return credential;
    }

    public static bool DeleteCredential(string target)
    {
        if (NativeCredApi.kbf(target, NativeCredApi.CredentialFlags.Generic, 0))
            return true;

        int lastError = Marshal.GetLastWin32Error();
        string lpMsgBuf = string.Format("WNetAddConnection2 failed with error code - {0}; for {1}", lastError, target);
        throw new System.ComponentModel.Win32Exception(lastError, lpMsgBuf);
    }

    public static bool AddCredential(string target, NetworkCredential credential)
    {
        // Every entry is stored with the Enterprise kind. hjz builds the native handle that kbh
        // receives by reference.
        var sbs = new CredentialTarget(credential);
        sbs.hjp = target;
        sbs.hju = NativeCredApi.CredentialKind.Enterprise;
        NativeCredApi.CredentialHandle handle = sbs.hjz();
        if (NativeCredApi.kbh(ref handle, 0))
        {
            return true;
        }
        int cou = Marshal.GetLastWin32Error();
        throw new System.ComponentModel.Win32Exception(cou,
            string.Format("WNetUseConnection failed with error code - {0}; for {1}", cou, target));
    }

    public enum CredentialType : uint
    {
        Generic = 1,
        Windows = 2,
        CertificateBased = 3
    }
}
