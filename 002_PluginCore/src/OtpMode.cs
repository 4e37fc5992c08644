/// <summary>
/// How an OtpGenerator counts: by its stored counter (HOTP), or by time steps since 1970 (TOTP).
/// </summary>
internal enum OtpMode
{
    Counter,
    Time
}
