using System;
using System.Linq;
using System.Text;
using System.Security.Cryptography;
using Calbedex.Shared.Util;

/// <summary>
/// HMAC based one time password generator.<br />
/// Works counter based or time based, depending on the <see cref="OtpMode"/> it is created with.
/// </summary>
sealed partial class OtpGenerator : IDisposable
{
    IRoleAssigner Listener;
    long Counter;
    long TimeOffset;
    OtpMode Mode;
    HMAC Hasher;
    int Digits = 6;
    int TimeStep = 30;

    /// <summary>
    /// Instance with the passed in mode, hash algorithm and secret;
    /// a random secret sized for the algorithm is used when none is passed in
    /// </summary>
    public OtpGenerator(OtpMode mode, OtpAlgorithm hashMethod = OtpAlgorithm.SHA1, byte[] secret = null)
    {
        Hasher = CreateHasher(hashMethod, secret ?? GetDefaultKey(hashMethod));
        Mode = mode;
    }

    public IRoleAssigner GetListener()
    {
        return Listener;
    }

    public void SetListener(IRoleAssigner listener)
    {
        Listener = listener;
    }

    /// <summary>
    /// Size of the OTP when generated
    /// </summary>
    public int GetDigits()
    {
        return Digits;
    }

    public void SetDigits(int digits)
    {
        Digits = digits;
    }

    public long GetCounter()
    {
        return Counter;
    }

    public void SetCounter(long counter)
    {
        Counter = counter;
    }

    /// <summary>
    /// How long a cycle is (default 30 seconds)
    /// </summary>
    public int GetTimeStep()
    {
        return TimeStep;
    }

    public void SetTimeStep(int timeStep)
    {
        TimeStep = timeStep;
    }

    public long GetTimeOffset()
    {
        return TimeOffset;
    }

    public void SetTimeOffset(long timeOffset)
    {
        TimeOffset = timeOffset;
    }

    /// <summary>
    /// Returns true if the salted code matches a code within the given intervals.
    /// </summary>
    public bool VerifySaltedCode(string salt, string otp, int lookaheadIntervals, int lookbackIntervals)
    {
        // Any clock offset beyond 900 seconds in either direction rejects every code before any
        // hashing is done.
        if (Math.Abs(GetTimeOffset()) > 900)
            return false;

        // A listener that is set can veto a code before it is checked. An empty or null code never
        // matches.
        if (string.IsNullOrEmpty(otp) || (GetListener() != null && !GetListener().IsValidRole(otp)))
            return false;

        // Codes are tried from lookback steps before the current step through lookahead steps
        // after it, which is lookahead + lookback + 1 candidates. In counter mode the search
        // starts at the stored counter, because ComputeCounter ignores the adjustment in that
        // mode.
        var initialCounter = ComputeCounter(-lookbackIntervals);

        for (var i = 0; i <= lookaheadIntervals + lookbackIntervals; i++)
        {
            var test = ComputeSaltedHash(ComputeCode(initialCounter + i, null), salt);

            if (test == otp)
            {
                if (GetListener() != null)
                    GetListener().Assign(Mode, new string[] { otp });

                // The counter moves past the matched value so that the same code, or any earlier
                // one, does not verify again.
                if (Mode == OtpMode.Counter)
                    SetCounter(initialCounter + i + 1);

                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Time based instance without a secret
    /// </summary>
    public static OtpGenerator CreateDefault()
    {
        return new OtpGenerator(OtpMode.Time, OtpAlgorithm.SHA1, EmptyKey());
    }

    public static byte[] EmptyKey()
    {
        return new byte[0];
    }

    /// <summary>
    /// Base64 of the SHA256 hash of the salt followed by the value; the value itself if there is no salt
    /// </summary>
    public static string ComputeSaltedHash(string value, string salt)
    {
        // Only null skips hashing. An empty salt still yields the Base64 SHA256 of the code.
        if (salt == null)
            return value;

        var bytes = Encoding.UTF8.GetBytes(salt + value);
        return Convert.ToBase64String(SHA256.Create().ComputeHash(bytes));
    }

    /// <summary>
    /// The stored counter in counter mode, otherwise the number of time steps since 01/01/1970
    /// </summary>
    /// <param name="adjust">Number of steps to move the current time by</param>
    long ComputeCounter(int adjust)
    {
        if (Mode == OtpMode.Counter)
            return GetCounter();
        // Integer division gives whole steps. Time 95 s with offset 0 and step 30 gives counter 3,
        // and an adjust of -1 gives 2.
        return (DateTimeOffset.UtcNow.ToUnixTimeSeconds() + GetTimeOffset()) / GetTimeStep() + adjust;
    }

    /// <summary>
    /// Generate an OTP value based of of the current data
    /// </summary>
    /// <param name="adjust">Number of steps to move the current time by</param>
    public string GenerateCode(int adjust, byte[] extra)
    {
        return ComputeCode(ComputeCounter(adjust), extra);
    }

    string ComputeCode(long target, byte[] extra)
    {
        // The counter is hashed as 8 big-endian bytes, so it is reversed on little-endian
        // machines.
        var timeBytes = BitConverter.GetBytes(target);

        if (BitConverter.IsLittleEndian)
            Array.Reverse(timeBytes);

        if (extra != null)
        {
            var targetLength = timeBytes.Length;
            Array.Resize(ref timeBytes, targetLength + extra.Length);
            Buffer.BlockCopy(extra, 0, timeBytes, targetLength, extra.Length);
        }

        var hash = Hasher.ComputeHash(timeBytes);

        // The low 4 bits of the last hash byte pick a start position from 0 to 15 for the 4 bytes
        // that are read.
        var offset = (hash[hash.Length - 1] & 0xf);

        // Masking the top bit with 0x7f keeps the 31-bit value non-negative before the modulo,
        // which limits the value to Digits decimal digits.
        var otpInt = ((hash[offset] & 0x7f) << 24 | (hash[offset + 1] & 0xff) << 16 |
                        (hash[offset + 2] & 0xff) << 8 | (hash[offset + 3] & 0xff)) % (int)Math.Pow(10, GetDigits());

        // The format pads with leading zeros, so 42 with 6 digits becomes "000042".
        var code = otpInt.ToString(new string('0', GetDigits()));

        return code;
    }

    /// <summary>
    /// Generate an OTP value for the current counter or time step
    /// </summary>
    public string GenerateCurrentCode()
    {
        return GenerateCode(0, null);
    }

    public string BuildUri(string label, string issuer)
    {
        return BuildUri(Mode, Hasher.Key, label, issuer,
            (OtpAlgorithm)Enum.Parse(typeof(OtpAlgorithm), Hasher.HashName),
            GetDigits(), GetCounter(), GetTimeStep());
    }

    /// <summary>
    /// The otpauth key URI that authenticator apps read, written by Otp.NET
    /// </summary>
    static string BuildUri(OtpMode mode, byte[] key, string label, string issuer, OtpAlgorithm algorithm, int digits, long counter, int timeStep)
    {
        var type = mode == OtpMode.Counter ? OtpNet.OtpType.Hotp : OtpNet.OtpType.Totp;
        var hashMode = (OtpNet.OtpHashMode)Enum.Parse(typeof(OtpNet.OtpHashMode), algorithm.ToString(), true);
        return new OtpNet.OtpUri(type, key, label, issuer, hashMode, digits, timeStep, counter).ToString();
    }

    public override string ToString()
    {
        return BuildUri(StringResolver.Decode(344097110), string.Empty);
    }

    /// <summary>
    /// Random secret sized for the given algorithm
    /// </summary>
    public static byte[] GetDefaultKey(OtpAlgorithm algorithm)
    {
        return GenerateRandomKey(GetKeyLength(algorithm));
    }

    /// <summary>
    /// Get a random secret of the specified length
    /// </summary>
    public static byte[] GenerateRandomKey(int length)
    {
        // The key comes from the cryptographic random generator, not System.Random.
        using (var protoGen = RandomNumberGenerator.Create())
        {
            var key = new byte[length];
            protoGen.GetBytes(key);
            return key;
        }
    }

    public void Dispose()
    {
        // The HMAC holds the secret key, so the instance must not be used after Dispose.
        Hasher.Dispose();
    }

    /// <summary>
    /// Allocates and returns a new hasher for the algorithm and key
    /// </summary>
    static HMAC CreateHasher(OtpAlgorithm algorithm, byte[] key)
    {
        switch (algorithm)
        {
            case OtpAlgorithm.MD5:
                return new HMACMD5(key);
            case OtpAlgorithm.SHA1:
                return new HMACSHA1(key);
            case OtpAlgorithm.SHA256:
                return new HMACSHA256(key);
            case OtpAlgorithm.SHA512:
                return new HMACSHA512(key);
            default:
                throw new InvalidOperationException();
        }
    }

    /// <summary>
    /// Gets the key size in bytes for the algorithm
    /// </summary>
    static int GetKeyLength(OtpAlgorithm algorithm)
    {
        switch (algorithm)
        {
            case OtpAlgorithm.MD5: return 32;
            case OtpAlgorithm.SHA1: return 20;
            case OtpAlgorithm.SHA256: return 32;
            case OtpAlgorithm.SHA512: return 64;
            default: throw new InvalidOperationException();
        }
    }
}
