/*
 * Validator for export packages whose helper reports whether a directory directly contains a file
 * whose path includes one fixed decoded text.
 */
using PluginCore.Shared.Models;
using System;
using System.Linq;


sealed class ProjectFileValidator : ReportingValidator<ExportPackage>
{
    bool ContainsMatchingFile(string directory)
    {
        // GetFiles returns full paths of top-level files only, so the substring test also sees the
        // directory part of each path.
        string[] files = System.IO.Directory.GetFiles(directory);
        Predicate<string> matches = delegate (string file)
        {
            return file.Contains(StringResolver.Decode(344131221));
        };

        return Array.Exists(files, matches);
    }

}
