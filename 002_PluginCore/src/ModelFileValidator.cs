/*
 * Validates an ExportPackage with FluentValidation before it is written, and stops at the first
 * rule that fails. The rules check, in order: the item list is non-empty; a multi-sheet,
 * non-inverted package has a linked item; every item has a path; paths are unique; every file
 * exists in the output directory and has a non-zero size; and, for multi-sheet non-inverted
 * packages, the secondary archive is named and present. DelegateCache builds each failure message
 * from resolved strings plus the package's view key. FilterContext holds the inverted flag and a
 * reference back to the validator so conditions can call its private file helpers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using FluentValidation;

internal sealed class ModelFileValidator : ReportingValidator<ExportPackage>
{
    /// <summary>
    /// Checks an exported package before it is written: its items, each item's name and file in the
    /// package directory, and for a multi-sheet package (unless inverted, as for a full upload) its
    /// linked item and secondary archive. A drawing left unchanged keeps no view key, so the key is
    /// not checked.
    /// </summary>
    public ModelFileValidator(bool inverted)
    {
        // FilterContext keeps the inverted flag, so the three multi-sheet conditions share one
        // switch.
        var filter = new FilterContext { Inverted = inverted, Owner = this };
        var cache = DelegateCache.Instance;
        // The first failed rule ends the check, so a package without its archive name never
        // reaches the archive's file test.
        ClassLevelCascadeMode = CascadeMode.Stop;
        RuleFor(p => p.Items).NotEmpty().WithMessage(cache.BuildSecondaryPath);
        // HasAnyItems passes only if at least one item is flagged IsLinked.
        RuleFor(p => p.Items).Must(cache.HasAnyItems).When(filter.IsIncludedPrimary).WithMessage(cache.BuildTertiaryPath);
        RuleForEach(p => p.Items).Must(cache.HasItemName).WithMessage(cache.BuildQuaternaryPath);
        // Runs after every item is known to have a path, so uniqueness is checked on real names.
        RuleFor(p => p.Items).Must(HasUniqueNames).WithMessage(cache.BuildQuinaryPath);
        RuleFor(p => p).Must(filter.MatchesAllFiles).WithMessage(cache.BuildCombinedKey);
        // Runs only once every file was found, so sizes are read from existing paths.
        RuleFor(p => p).Must(filter.MatchesNonEmptyFiles).WithMessage(cache.BuildSenaryPath);
        RuleFor(p => p.SecondaryArchiveName).NotEmpty().When(filter.IsIncludedSecondary).WithMessage(cache.BuildRootPath);
        RuleFor(p => p).Must(filter.MatchesFileExists).When(filter.IsIncludedTertiary).WithMessage(cache.BuildAltRootPath);
    }

    /// <summary>
    /// The &amp;= loop checks every item without stopping early. An empty list returns true.
    /// </summary>
    private bool AllFilesExist(System.Collections.Generic.List<FileNode> items, string directory)
    {
        bool result = true;
        foreach (FileNode item in items)
        {
            result &= FileExists(directory, item.Path);
        }
        return result;
    }
    private bool FileExists(string directory, string fileName)
    {
        // A missing directory fails before any file path is built.
        if (!System.IO.Directory.Exists(directory))
        {
            return false;
        }
        return System.IO.File.Exists(System.IO.Path.Combine(directory, fileName));
    }
    private bool HasUniqueNames(System.Collections.Generic.List<FileNode> items)
    {
        bool result = true;
        System.Collections.Generic.List<string> seen = new System.Collections.
        Generic.List<string>();
        System.Func<FileNode, string> selector = ModelFileValidator.DelegateCache.ItemIdSelector;
        if (selector == null)
        {
            selector = new System.Func<FileNode, string>(
             ModelFileValidator.DelegateCache.Instance.GetItemName);
            // The name selector is created once and cached in a static field.
            ModelFileValidator.DelegateCache.ItemIdSelector = selector;
        }
        foreach (string name in items.Select(selector))
        {
            result &= !seen.Contains(name);
            seen.Add(name);
        }
        return result;
    }
    private bool AllFilesNonEmpty(System.Collections.Generic.List<FileNode> items, string directory)
    {
        bool result = true;
        foreach (FileNode item in items)
        {
            string filePath = System.IO.Path.Combine(directory, item.Path);
            // Each item must have a size above zero bytes; one empty file fails the whole package.
            result &= ObjectFileUtilities.GetFileSize(filePath) > 0L;
        }
        return result;
    }
    [System.Serializable]
    private sealed class DelegateCache
    {
        public static System.Func<ExportPackage, string> ModelKeyProvider;
        public static System.Func<ExportPackage, string> ModelLabelProvider;
        public static System.Predicate<FileNode> ItemExistsPredicate;
        public static System.Func<System.Collections.Generic.List<FileNode>, bool> ItemListValidator;
        public static System.Func<ExportPackage, string> ModelFolderProvider;
        public static System.Func<FileNode, bool> ItemActiveTest;
        public static System.Func<ExportPackage, string> ModelDataProvider;
        public static System.Func<ExportPackage, string> ModelFileNameProvider;
        public static System.Func<ExportPackage, string> ModelThumbnailProvider;
        public static System.Func<ExportPackage, string> ModelPreviewProvider;
        public static System.Func<ExportPackage, string> ModelUploadProvider;
        public static System.Func<ExportPackage, string> ModelAssetProvider;
        public static System.Func<FileNode, string> ItemIdSelector;
        public static readonly ModelFileValidator.DelegateCache Instance = new ModelFileValidator.DelegateCache();
        internal string BuildPrimaryPath(ExportPackage package)
        {
            return StringResolver.Decode(344131455) + package.ViewKey + StringResolver.Decode(344131206);
        }
        internal string BuildSecondaryPath(ExportPackage package)
        {
            return StringResolver.Decode(344131455) + package.ViewKey + StringResolver.Decode(344131239);
        }
        internal bool HasAnyItems(System.Collections.Generic.List<FileNode> items)
        {
            System.Predicate<FileNode> predicate = ItemExistsPredicate;
            if (predicate == null)
            {
                predicate = new System.Predicate<FileNode>(Instance.IsItemFlagged);
                // The IsLinked predicate is created once and cached for later validations.
                ItemExistsPredicate = predicate;
            }
            return items.Exists(predicate);
        }
        internal bool IsItemFlagged(FileNode item)
        {
            return item.IsLinked;
        }
        internal string BuildTertiaryPath(ExportPackage package)
        {
            return StringResolver.Decode(344131455) + package.ViewKey + StringResolver.Decode(344131292);
        }
        internal bool HasItemName(FileNode item)
        {
            return !string.IsNullOrEmpty(item.Path);
        }
        internal string BuildQuaternaryPath(ExportPackage package)
        {
            return StringResolver.Decode(344131455) + package.ViewKey + StringResolver.Decode(344130834);
        }
        internal string BuildQuinaryPath(ExportPackage package)
        {
            return StringResolver.Decode(344131455) + package.ViewKey + StringResolver.Decode(344130853);
        }
        internal string BuildCombinedKey(ExportPackage package)
        {
            string[] parts = new string[5];
            parts[0] = StringResolver.Decode(344130965);
            parts[1] = package.ViewKey;
            parts[2] = StringResolver.Decode(344130957);
            parts[3] = package.OutputDirectory;
            parts[4] = StringResolver.Decode(344131011);
            return string.Concat(parts);
        }
        internal string BuildSenaryPath(ExportPackage package)
        {
            return StringResolver.Decode(344131065) + package.ViewKey + StringResolver.Decode(344131053);
        }
        internal string BuildRootPath(ExportPackage package)
        {
            return StringResolver.Decode(344131455) + package.ViewKey + StringResolver.Decode(344130593);
        }
        internal string BuildAltRootPath(ExportPackage package)
        {
            return StringResolver.Decode(344131455) + package.ViewKey + StringResolver.Decode(344130653);
        }
        internal string GetItemName(FileNode item)
        {
            return item.Path;
        }
    }
    /// <summary>
    /// Each Is* condition is true only for a multi-sheet package validated without inversion.
    /// </summary>
    private sealed class FilterContext
    {
        public bool Inverted;
        public ModelFileValidator Owner;
        internal bool IsIncludedPrimary(ExportPackage package)
        {
            if (!package.GetMultiSheet())
            {
                return false;
            }
            return !Inverted;
        }
        internal bool MatchesAllFiles(ExportPackage package)
        {
            return Owner.AllFilesExist(package.Items, package.OutputDirectory);
        }
        internal bool MatchesNonEmptyFiles(ExportPackage package)
        {
            return Owner.AllFilesNonEmpty(package.Items, package.OutputDirectory);
        }
        internal bool IsIncludedSecondary(ExportPackage package)
        {
            if (!package.GetMultiSheet())
            {
                return false;
            }
            return !Inverted;
        }
        internal bool MatchesFileExists(ExportPackage package)
        {
            return Owner.FileExists(package.OutputDirectory, package.SecondaryArchiveName);
        }
        internal bool IsIncludedTertiary(ExportPackage package)
        {
            if (!package.GetMultiSheet())
            {
                return false;
            }
            return !Inverted;
        }
    }
}
