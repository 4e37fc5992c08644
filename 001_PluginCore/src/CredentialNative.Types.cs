/// <summary>
/// The Win32 values that the credential calls take and return (wincred.h, winerror.h).
/// </summary>
internal static partial class CredentialNative
{
    internal enum CredentialType : uint
    {
        Generic = 1,
        Windows = 2,
        CertificateBased = 3
    }

    internal enum PersistenceFlags : uint
    {
        Session = 1,
        LocalMachine = 2,
        Enterprise = 3
    }

    internal enum CredUIReturnCode
    {
        NoError = 0,
        InvalidAccountName = 1315
    }
}
