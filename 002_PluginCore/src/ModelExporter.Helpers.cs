using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Autodesk.Revit.DB;
using PluginCore.RPC;

/// <summary>
/// The nested helpers that the other pieces of ModelExporter call: the element and package
/// predicates of the export, the upload request with its timeout, and the drawing quota check.
/// </summary>
public sealed partial class ModelExporter
{
    private sealed class DelegateCache
    {
        public static readonly DelegateCache Instance = new DelegateCache();

        internal bool HasBoundingBox(Element el)
        {
            return el.get_BoundingBox(null) != null;
        }

        /// <summary>
        /// An element is importable only if it has a model bounding box, is not a Revit or CAD
        /// link type, and has a built-in category.
        /// </summary>
        internal bool IsImportableElement(Element el)
        {
            if (el.get_BoundingBox(null) == null)
                return false;

            if (el is RevitLinkType)
                return false;

            if (el is CADLinkType)
                return false;

            if (!IsBuiltInCategory(el))
                return false;

            return true;
        }

        internal string GetGridNameValue(Grid grid)
        {
            return grid.Name;
        }

        internal bool IsMarkedForDelete(BoxUpload.UploadSession.ChangeRecord item)
        {
            return item.Kind == BoxUpload.UploadSession.ChangeRecord.ChangeKind.Delete;
        }

        internal bool IsFileItem(FileNode entry)
        {
            return entry.IsLinked;
        }

        internal long GetFileSize(PackageFolder context)
        {
            return new FileInfo(context.ArchivePath).Length;
        }

        /// <summary>
        /// A package counts as having content when one of its items is a file, or when it holds
        /// the native export.
        /// </summary>
        internal bool HasEntries(PackageFolder context)
        {
            return context.Items.Any(IsFileItem) || context.IncludeAll;
        }
    }

    /// <summary>
    /// Returns if the category of an element is a built-in category.
    /// </summary>
    /// <param name="elem">The element in question, which should be checked.</param>
    private static bool IsBuiltInCategory(Element elem)
    {
        Type biC = typeof(BuiltInCategory);
        // An element with no category is checked as id 0.
        return Enum.IsDefined(biC, (elem.Category == null ? 0 : elem.Category.Id.IntegerValue));
    }

    private sealed class ElementSelector
    {
        public Func<Element, bool> Predicate;

        internal bool Invoke(Element element)
        {
            return Predicate(element);
        }
    }

    private sealed class FileScanner
    {
        public string ExpectedName;

        internal bool MatchesName(FileNode item)
        {
            // Only the item's path is lowercased, so ExpectedName must already be lowercase.
            return item.Path.ToLower() == ExpectedName;
        }
    }

    private sealed class FragmentItem
    {
        public PackageFolder Package;

        /// <summary>
        /// File items always match; other items match only when the package holds the native
        /// export.
        /// </summary>
        internal bool MatchesPackage(FileNode item)
        {
            if (item.IsLinked)
            {
                return true;
            }
            return Package.IncludeAll;
        }
    }

    private sealed class FileMatchFilter
    {
        public BoxUpload.UploadSession.ChangeRecord Target;

        internal bool MatchesFile(PririLorFile file)
        {
            return file.ExternalID == Target.ExternalId;
        }
    }

    private sealed class TimedFileRequest : ExceptionThrowingComparer
    {
        public TimedFileRequest(string address, string domain, int timeoutMinutes)
            : base(address, domain)
        {
            // Minutes are converted to milliseconds, so 2 gives 120000.
            RequestTimeout = timeoutMinutes * 60 * 1000;
        }
    }

    /// <summary>
    /// The drawing quota check that BuildExportPackage and the wizard's view and sheet page run
    /// (UploadExporter.ExceedsDrawingQuota on this export's counts): true with a message when the
    /// new drawings of this export would take the site past MaxDrawings (zero or less means no
    /// limit). Updated drawings are already counted on the server. For example, with a max of 10,
    /// 7 used and 4 new, 11 is over 10.
    /// </summary>
    internal static bool verifyRegularExportVersion(BoxUpload.UploadSession settings, SiteRestrictions restrictions, out string message)
    {
        List<BoxUpload.UploadSession.ChangeRecord> changes = settings.PendingChanges.Concat(settings.Changes).ToList();
        int newDrawings = changes.Count(c => c.Kind == BoxUpload.UploadSession.ChangeRecord.ChangeKind.New);
        int updatedDrawings = changes.Count(c => c.Kind == BoxUpload.UploadSession.ChangeRecord.ChangeKind.Update);
        return UploadExporter.ExceedsDrawingQuota(restrictions, newDrawings, updatedDrawings, out message);
    }
}
