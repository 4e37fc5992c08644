using System;
using System.Net;
using System.Runtime.InteropServices;

/// <summary>
/// Class CredentialManager.
/// </summary>
[ComVisible(false)]
public static class CredentialManager
{
    /// <summary>
    /// Writes the credentials.
    /// </summary>
    /// <param name="applicationName">Name of the application.</param>
    /// <param name="credentials">The credentials.</param>
    /// <returns><c>true</c> if the credentials were written.</returns>
    /// <exception cref="System.ComponentModel.Win32Exception"></exception>
    public static bool WriteCredential(string applicationName, NetworkCredential credentials)
    {
        // The entry is saved under applicationName with enterprise persistence; ReadCredential and
        // DeleteCredential must be given the same name to find it.
        var record = new CredentialRecord(credentials)
        {
            TargetName = applicationName,
            Persist = CredentialNative.PersistenceFlags.Enterprise
        };
        CredentialNative.CredentialData credential = record.ToCredentialData();

        if (CredentialNative.CredWriteW(ref credential, 0))
            return true;

        // The error code is read straight after the failed CredWriteW call, before any other call
        // can replace it.
        int lastError = Marshal.GetLastWin32Error();
        // This method either returns true or throws with the error code and target name, so
        // callers never see false.
        throw new System.ComponentModel.Win32Exception(lastError, string.Format("CredWrite failed with the error code {0} ({1}).", lastError, applicationName));
    }

    /// <summary>
    /// Reads the credentials.
    /// </summary>
    /// <param name="applicationName">Name of the application.</param>
    /// <param name="credentialType">Type of the credential.</param>
    /// <returns>The NetworkCredentials of the entered Target</returns>
    public static NetworkCredential ReadCredential(string applicationName, CredentialType credentialType)
    {
        NetworkCredential credentials = null;

        // A missing entry gives null, and any other read failure throws Win32Exception with the
        // name and type.
        if (false == CredentialNative.CredReadW(applicationName, (CredentialNative.CredentialType)credentialType, 0, out IntPtr credPointer))
        {
            int lastError = Marshal.GetLastWin32Error();

            if (lastError == 1168)  //Element not found.
            {
                return null;
            }

            throw new System.ComponentModel.Win32Exception(lastError, string.Format("CredRead failed with the error code {0} ({1}, Type:{2}).", lastError, applicationName, credentialType));
        }

        try
        {
            // Wrapping the pointer in a using block disposes it even when decoding throws.
            using (CredentialBuffer credentialHandle = new CredentialBuffer(credPointer))
            {
                credentials = CredentialExtensions.ToNetworkCredential(credentialHandle.GetCredential());
            }
        }
        catch (Exception)
        {
            // A stored entry that cannot be decoded is reported as null, the same as a missing
            // one.
            credentials = null;
        }

        return credentials;
    }


    /// <summary>
    /// Deletes the credentials.
    /// </summary>
    /// <param name="applicationName">Name of the application.</param>
    /// <returns>true if the credentials were deleted.</returns>
    /// <exception cref="System.ComponentModel.Win32Exception"></exception>
    public static bool DeleteCredential(string applicationName)
    {
        // Only Generic-type entries are deleted, and a missing entry throws rather than returning
        // false.
        if (CredentialNative.CredDeleteW(applicationName, CredentialNative.CredentialType.Generic, 0))
        {
            return true;
        }

        int lastError = Marshal.GetLastWin32Error();
        throw new System.ComponentModel.Win32Exception(lastError, string.Format("CredDelete failed with the error code {0} ({1}).", lastError, applicationName));
    }

    /// <summary>
    /// Type of Native Credenials. (Generic = 1, Windows = 2, CertificateBased = 3)
    /// </summary>
    public enum CredentialType : uint
    {
        /// <summary>
        /// Generic= 1.
        /// </summary>
        Generic = 1,

        /// <summary>
        /// Windows = 2.
        /// </summary>
        Windows = 2,

        /// <summary>
        /// CertificateBased=3.
        /// </summary>
        CertificateBased = 3
    }
}
