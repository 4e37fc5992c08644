using System;
using System.Net;
using System.Runtime.InteropServices;

/// <summary>
/// One stored Windows credential in managed form: built from a NetworkCredential to be written,
/// or from the native record that CredRead returns.
/// </summary>
internal sealed class CredentialRecord
{
    public string TargetName;
    public string QualifiedUserName;
    public string Password;
    public CredentialNative.CredentialType Type = CredentialNative.CredentialType.Generic;
    public CredentialNative.PersistenceFlags Persist = CredentialNative.PersistenceFlags.Session;

    public CredentialRecord(NetworkCredential credentials)
    {
        QualifiedUserName = string.IsNullOrEmpty(credentials.Domain) ? credentials.UserName : credentials.Domain + "\\" + credentials.UserName;
        Password = credentials.Password;
    }

    public CredentialRecord(CredentialNative.CredentialData data)
    {
        TargetName = Marshal.PtrToStringUni(data.TargetName);
        QualifiedUserName = Marshal.PtrToStringUni(data.UserName);
        Password = data.CredentialBlob == IntPtr.Zero ? null : Marshal.PtrToStringUni(data.CredentialBlob, (int)data.CredentialBlobSize / 2);
        Type = data.Type;
        Persist = (CredentialNative.PersistenceFlags)data.Persist;
    }

    /// <summary>
    /// The native record for CredWrite; the password is the blob, as UTF-16 bytes.
    /// </summary>
    public CredentialNative.CredentialData ToCredentialData()
    {
        string password = Password ?? string.Empty;
        return new CredentialNative.CredentialData
        {
            Type = Type,
            TargetName = Marshal.StringToCoTaskMemUni(TargetName),
            UserName = Marshal.StringToCoTaskMemUni(QualifiedUserName),
            CredentialBlob = Marshal.StringToCoTaskMemUni(password),
            CredentialBlobSize = (uint)(password.Length * 2),
            Persist = (uint)Persist
        };
    }
}
