/*
 * Grants a permission target access to one path or to many, and tests whether a path is allowed.
 */
using System.Collections.Generic;

internal interface IFileWriter
{
    void GrantAccess(PermissionTarget target, string path);
    void GrantAccessBulk(PermissionTarget target, IEnumerable<string> paths);
    bool IsAllowed(string path);
}
