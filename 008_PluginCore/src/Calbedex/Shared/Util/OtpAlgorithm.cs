/*
 * Internal hash algorithm choices with explicit values, listed out of numeric order, none equal to
 * 0.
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
