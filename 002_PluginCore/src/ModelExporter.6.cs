using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Autodesk.Revit.DB;
using PluginCore.RPC;

/// <summary>
/// The nested helpers that the other pieces of ModelExporter call and do not hold, moved from
/// 005's ExportJob (the same class under another name: ExportJob.5.cs and ExportJob.6.cs) onto
/// this class's names, and the drawing quota check that no part holds.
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

        internal long GetFileSize(ExportContext2 context)
        {
            return new FileInfo(context.ArchivePath).Length;
        }

        /// <summary>
        /// A package counts as having content when one of its items is a file, or when it holds
        /// the native export.
        /// </summary>
        internal bool HasEntries(ExportContext2 context)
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
        public ExportContext2 Package;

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
    /// The plan outline (X and Z) of a model's bounding volume, to tell whether two models
    /// overlap: the convex hull of the points added, tested for a separating edge.
    /// </summary>
    private sealed class Footprint
    {
        private readonly List<Point2D2> points = new List<Point2D2>();

        public void AddPoint(Vector32 point)
        {
            points.Add(new Point2D2(point.X, point.Z));
        }

        public bool Intersects(Footprint other)
        {
            List<Point2D2> a = Hull(points);
            List<Point2D2> b = Hull(other.points);
            return !HasSeparatingEdge(a, b) && !HasSeparatingEdge(b, a);
        }

        private static bool HasSeparatingEdge(List<Point2D2> a, List<Point2D2> b)
        {
            for (int i = 0; i < a.Count; i++)
            {
                Point2D2 p = a[i];
                Point2D2 q = a[(i + 1) % a.Count];
                double nx = q.Y - p.Y;
                double ny = p.X - q.X;
                double minA = double.MaxValue, maxA = double.MinValue, minB = double.MaxValue, maxB = double.MinValue;
                foreach (Point2D2 v in a)
                {
                    double d = v.X * nx + v.Y * ny;
                    minA = Math.Min(minA, d);
                    maxA = Math.Max(maxA, d);
                }
                foreach (Point2D2 v in b)
                {
                    double d = v.X * nx + v.Y * ny;
                    minB = Math.Min(minB, d);
                    maxB = Math.Max(maxB, d);
                }
                if (maxA < minB || maxB < minA)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Andrew's monotone chain; the hull is counter-clockwise without repeated points.
        /// </summary>
        private static List<Point2D2> Hull(List<Point2D2> input)
        {
            List<Point2D2> sorted = input.OrderBy(p => p.X).ThenBy(p => p.Y).ToList();
            if (sorted.Count < 3)
            {
                return sorted;
            }
            Point2D2[] hull = new Point2D2[sorted.Count * 2];
            int k = 0;
            // Lower hull left to right, then upper hull right to left.
            for (int i = 0; i < sorted.Count; i++)
            {
                while (k >= 2 && Cross(hull[k - 2], hull[k - 1], sorted[i]) <= 0)
                {
                    k--;
                }
                hull[k++] = sorted[i];
            }
            for (int i = sorted.Count - 2, lower = k + 1; i >= 0; i--)
            {
                while (k >= lower && Cross(hull[k - 2], hull[k - 1], sorted[i]) <= 0)
                {
                    k--;
                }
                hull[k++] = sorted[i];
            }
            k--;
            return hull.Take(k).ToList();
        }

        private static double Cross(Point2D2 o, Point2D2 a, Point2D2 b)
        {
            return (a.X - o.X) * (b.Y - o.Y) - (a.Y - o.Y) * (b.X - o.X);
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
