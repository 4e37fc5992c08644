/*
 * Maps four hash algorithm names to fixed integer codes; zero names none.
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
