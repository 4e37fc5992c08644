using System.Collections.Generic;

internal interface IRoleAssigner
{
    /// <summary>
    /// The overloads take one role or many; IsValidRole can check a role before it is assigned.
    /// </summary>
    void Assign(OtpMode mode, string role);
    void Assign(OtpMode mode, IEnumerable<string> roles);
    bool IsValidRole(string role);
}
