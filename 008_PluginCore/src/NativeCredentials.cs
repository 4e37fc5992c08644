/*
 * Platform-invoke declarations for the Windows Credential Manager and the credential UI user-name
 * parser. CredReadW, CredWriteW and CredDeleteW read, store and remove a credential by target name
 * and type. CredUIParseUserNameW splits a full user name into caller-supplied user and domain
 * buffers, with sizes given in characters. Each import sets SetLastError, so a failed call's error
 * code can be read with Marshal.GetLastWin32Error.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.Text;

internal static partial class NativeCredentials
{
    [DllImport("credui.dll", EntryPoint = "CredUIParseUserNameW", CharSet = CharSet.Unicode, SetLastError = true)]
    internal static extern UiParseResult CredUIParseUserNameW(string userName, StringBuilder user, int userMaxChars, StringBuilder domain, int domainMaxChars);

    [DllImport("Advapi32.dll", EntryPoint = "CredDeleteW", CharSet = CharSet.Unicode, SetLastError = true)]
    internal static extern bool CredDeleteW(string target, CredentialType type, int flags);

    /// <summary>
    /// On success the out pointer refers to memory allocated by the system; it must be released
    /// with CredFree once the data has been copied out.
    /// </summary>
    [DllImport("Advapi32.dll", EntryPoint = "CredReadW", CharSet = CharSet.Unicode, SetLastError = true)]
    internal static extern bool CredReadW(string target, CredentialType type, int reservedFlag, out IntPtr credentialPtr);

    [DllImport("Advapi32.dll", EntryPoint = "CredWriteW", CharSet = CharSet.Unicode, SetLastError = true)]
    internal static extern bool CredWriteW([In] ref NativeCredential userCredential, [In] uint flags);

    [DllImport("Advapi32.dll", EntryPoint = "CredFree", SetLastError = true)]
    internal static extern bool CredFree([In] IntPtr credential);

    /// <summary>
    /// Field order and types follow the native CREDENTIAL layout, so they must not be reordered.
    /// String fields are raw pointers that the caller marshals itself.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    internal struct NativeCredential
    {
        public uint Flags;
        public CredentialType Type;
        public IntPtr TargetName;
        public IntPtr Comment;
        public System.Runtime.InteropServices.ComTypes.FILETIME LastWritten;
        /// <summary>
        /// Length of CredentialBlob in bytes, not characters.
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
