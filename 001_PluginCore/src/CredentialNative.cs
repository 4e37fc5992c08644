/*
 * Binds Windows credential functions through P/Invoke: reading, writing and deleting stored
 * credentials by target and type, splitting a user name into user and domain, and freeing the
 * buffer a read returns. CredentialData mirrors the native record that a write takes.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.Text;

internal static partial class CredentialNative
{
    /// <summary>
    /// The caller passes StringBuilder buffers whose capacity is at least the max-char counts
    /// given, and the native call fills them in place.
    /// </summary>
    [DllImport("credui.dll", EntryPoint = "CredUIParseUserNameW", CharSet = CharSet.Unicode, SetLastError = true)]
    internal static extern CredUIReturnCode CredUIParseUserNameW(string userName, StringBuilder user, int userMaxChars, StringBuilder domain, int domainMaxChars);

    [DllImport("Advapi32.dll", EntryPoint = "CredDeleteW", CharSet = CharSet.Unicode, SetLastError = true)]
    internal static extern bool CredDeleteW(string target, CredentialType type, int flags);

    /// <summary>
    /// On success credentialPtr points at native memory that must be released with CredFree;
    /// SetLastError lets callers read the failure code through Marshal.GetLastWin32Error.
    /// </summary>
    [DllImport("Advapi32.dll", EntryPoint = "CredReadW", CharSet = CharSet.Unicode, SetLastError = true)]
    internal static extern bool CredReadW(string target, CredentialType type, int reservedFlag, out IntPtr credentialPtr);

    [DllImport("Advapi32.dll", EntryPoint = "CredWriteW", CharSet = CharSet.Unicode, SetLastError = true)]
    internal static extern bool CredWriteW([In] ref CredentialData userCredential, [In] uint flags);

    [DllImport("Advapi32.dll", EntryPoint = "CredFree", SetLastError = true)]
    internal static extern bool CredFree([In] IntPtr cred);

    /// <summary>
    /// LayoutKind.Sequential marshals fields in declaration order, so their order and types must
    /// match the native record; reordering them breaks writes.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    internal struct CredentialData
    {
        public uint Flags;
        public CredentialType Type;
        public IntPtr TargetName;
        public IntPtr Comment;
        public System.Runtime.InteropServices.ComTypes.FILETIME LastWritten;
        /// <summary>
        /// CredentialBlobSize counts bytes at CredentialBlob, not characters.
        /// </summary>
        public uint CredentialBlobSize;
        public IntPtr CredentialBlob;
        public uint Persist;
        public uint AttributeCount;
        public IntPtr Attributes;
        public IntPtr TargetAlias;
        public IntPtr UserName;
    }
}
