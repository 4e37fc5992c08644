using System.Runtime.InteropServices;

[ComVisible(false)]
public interface ISessionToken
{
    string GetToken();
    /// <summary>
    /// Null when the session carries no known timeout.
    /// </summary>
    int? GetTimeoutSeconds();
    void Invalidate();
    void Extend(double seconds);
}
