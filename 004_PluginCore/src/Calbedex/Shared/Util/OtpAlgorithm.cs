/*
 * Enumerates hash algorithms, each fixed to an explicit number, with MD5 set apart at 10.
 */
namespace Calbedex.Shared.Util
{
    internal enum OtpAlgorithm
    {
        MD5 = 10,
        SHA1 = 1,
        SHA256 = 2,
        SHA512 = 3,
    }
}
