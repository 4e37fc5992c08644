/*
 * Holds part of ExportJob: small helper classes whose methods act as cached delegates or as
 * predicates over captured state, a launcher that fills a wizard request and shows it as a dialog,
 * and ExportOptions, which packages an export into XML files and zip archives. ExportOptions
 * creates its own working folder at construction. Its writers save XML documents into that folder,
 * and the zip step then reads those documents and the entry files from the same folder by relative
 * FilePath. ExportTo picks between a single-archive path (manifest plus non-external entries) and
 * a native path that builds two archives, storing their locations in tempArchivePath and
 * secondaryArchivePath. Dispose deletes the working folder and the temp archive, so any archive
 * must be consumed before disposal.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Management;
using System.Xml.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using PluginCore.RPC;

public sealed partial class ExportJob
{
    private sealed partial class DelegateCache
    {
        /// <summary>
        /// True only for items whose State is Delete; any other state, including unset defaults,
        /// yields false.
        /// </summary>
        internal bool IsMarkedForDelete(SetupWizard.ExportOptions.ExportItem item)
        {
            return item.State == SetupWizard.ExportOptions.ExportItem.ItemState.Delete;
        }

        /// <summary>
        /// IsActive, IsVisible, IsEntryEnabled and IsEntryActive all return the same IsExternal
        /// flag, so they are interchangeable as filters.
        /// </summary>
        internal bool IsActive(FileReference2 entry)
        {
            return entry.IsExternal;
        }

        internal bool IsVisible(FileReference2 entry)
        {
            return entry.IsExternal;
        }

        /// <summary>
        /// Reads the on-disk length of the archive at tempArchivePath, so it is only meaningful
        /// after ExportTo has produced that file; FileInfo.Length throws FileNotFoundException when
        /// the file is absent.
        /// </summary>
        internal long GetFileSize(ExportOptions options)
        {
            return new FileInfo(options.tempArchivePath).Length;
        }

        internal bool HasEntries(ExportOptions options)
        {
            // The delegate is built from Instance once and stored in CachedEntryFilter, so later
            // calls reuse it instead of allocating a new delegate per call.
            Func<FileReference2, bool> filter = CachedEntryFilter;
            if (filter == null)
            {
                filter = Instance.IsEntryEnabled;
                CachedEntryFilter = filter;
            }
            // True when at least one entry is external or native export is on; an empty entry list
            // with UseNativeExport false gives false.
            return options.entries.Any(filter) || options.UseNativeExport;
        }

        internal bool IsEntryEnabled(FileReference2 entry)
        {
            return entry.IsExternal;
        }

        /// <summary>
        /// Reads a WMI property by a name taken from StringTable and unboxes it; the cast throws if
        /// the property is null or not a bool.
        /// </summary>
        internal bool ReadBoolProperty(ManagementObject managementObject)
        {
            return (bool)managementObject.GetPropertyValue(StringTable.GetString(-417506211));
        }

        /// <summary>
        /// Same pattern as ReadBoolProperty but for a string property; a null property value yields
        /// null rather than throwing.
        /// </summary>
        internal string ReadStringProperty(ManagementObject managementObject)
        {
            return (string)managementObject.GetPropertyValue(StringTable.GetString(-417500585));
        }

        internal bool IsEntryActive(FileReference2 entry)
        {
            return entry.IsExternal;
        }

        internal string GetExternalId(UploadResultDrawingInfo info)
        {
            return info.ExternalID;
        }

        internal int GetId(UploadResultDrawingInfo info)
        {
            return info.ID;
        }

        /// <summary>
        /// Builds a key/value pair from a property, taking the key from PropertyDefinitionMasterID
        /// and the value from DummyString.
        /// </summary>
        internal KeyValueIntString ToKeyValue2(PririLorProperty property)
        {
            KeyValueIntString keyValue = new KeyValueIntString();
            keyValue.Key = property.PropertyDefinitionMasterID;
            keyValue.Value = property.DummyString;
            return keyValue;
        }

        internal XYZ GetOrigin(Line line)
        {
            return line.Origin;
        }

        internal double GetX(XYZ point)
        {
            return point.X;
        }

        internal double GetY(XYZ point)
        {
            return point.Y;
        }

        internal double GetZ(XYZ point)
        {
            return point.Z;
        }

        internal string GetGridName(Grid grid)
        {
            return grid.Name;
        }
    }

    /// <summary>
    /// Carries a prepared wizard request and the Revit UI application so the dialog can be
    /// positioned relative to Revit's main window.
    /// </summary>
    private sealed class ExportLauncher
    {
        public SetupWizard.WizardContext pendingRequest;
        public UIApplication UiApplication;

        /// <summary>
        /// Pushes current job state into the request before showing it: the IsEnabled flag, the
        /// given origin and the project table, then resets navigation so the wizard starts from its
        /// first step.
        /// </summary>
        internal SetupWizard.ExportOptions SubmitRequest(Point3D origin)
        {
            pendingRequest.GetOptions().IsEnabled = ExportJob.IsEnabled;
            pendingRequest.SetOrigin(origin);
            pendingRequest.SetProjectTable(ExportJob.ProjectTable);
            pendingRequest.ViewModel.Navigation.Reset();
            // The dialog is placed at the left/top corner of Revit's main window extents; the
            // options returned are read only after ShowDialog returns.
            DialogService.GetInstance().ShowDialog(pendingRequest, UiApplication.ActiveUIDocument.Application.MainWindowExtents.Left, UiApplication.ActiveUIDocument.Application.MainWindowExtents.Top);
            return pendingRequest.GetOptions();
        }

        /// <summary>
        /// Reopens the dialog with the request as it stands, without resetting navigation or
        /// refreshing origin, project table or IsEnabled.
        /// </summary>
        internal SetupWizard.ExportOptions SubmitCurrent()
        {
            DialogService.GetInstance().ShowDialog(pendingRequest, UiApplication.ActiveUIDocument.Application.MainWindowExtents.Left, UiApplication.ActiveUIDocument.Application.MainWindowExtents.Top);
            return pendingRequest.GetOptions();
        }
    }

    /// <summary>
    /// Describes one export package and builds its files; the instance owns folderPath and any
    /// archives it writes, all removed by Dispose.
    /// </summary>
    internal sealed class ExportOptions : IDisposable
    {
        private string folderPath;
        public string projectName;
        public string projectNumber;
        public Point3D projectOrigin;
        public double rotation;
        public Point3D basePoint;
        public List<LevelInfo> Levels;
        public string tempArchivePath;
        public bool UseNativeExport;
        public string secondaryArchivePath;
        public string sourceName;
        public string projectId;
        public string buildVersion;
        public string archiveFileName;
        public DrawingInfo drawingInfo;
        /// <summary>
        /// Entries are resolved against the working folder by their relative FilePath when zipped
        /// or hashed, so each non-external entry file must already exist there.
        /// </summary>
        public List<FileReference2> entries = new List<FileReference2>();
        /// <summary>
        /// Extra XML elements are attached to the source or program element of whichever XML writer
        /// runs.
        /// </summary>
        public List<XElement> extraElements = new List<XElement>();

        public ExportOptions(string folder)
        {
            InitializeFolder(folder);
        }

        /// <summary>
        /// Reserves a unique temp name by creating a file, then deletes it so the same path can
        /// become a directory; without the delete InitializeFolder would throw because the file
        /// exists.
        /// </summary>
        public ExportOptions()
        {
            string folder = TempStorage.CreateTempFile();
            File.Delete(folder);
            InitializeFolder(folder);
        }

        public string GetWorkingFolder()
        {
            return folderPath;
        }

        private void SetWorkingFolder(string folder)
        {
            folderPath = folder;
        }

        /// <summary>
        /// Requires that nothing exists at the path: an existing file or directory raises an
        /// exception, so the folder is always newly created and owned by this instance.
        /// </summary>
        private void InitializeFolder(string folder)
        {
            if (File.Exists(folder))
            {
                throw new Exception(StringTable.GetString(-417505866));
            }
            if (Directory.Exists(folder))
            {
                throw new Exception(StringTable.GetString(-417505814));
            }
            Directory.CreateDirectory(folder);
            SetWorkingFolder(folder);
        }

        /// <summary>
        /// Builds the manifest for the non-native path: a root with project attributes, a source
        /// element with target and base point, one element per level, and one basic element per
        /// entry, saved into the working folder.
        /// </summary>
        private void WriteManifest(string target)
        {
            XDocument document = new XDocument(new XDeclaration(StringTable.GetString(-417505835), StringTable.GetString(-417506001), StringTable.GetString(-417506013)));
            XElement root = new XElement(StringTable.GetString(-417505995));
            document.Add(root);
            // U+001F is not a legal XML 1.0 character, so it is replaced with a space before being
            // written as an attribute.
            root.SetAttributeValue(StringTable.GetString(-417506033), projectName.Replace('\u001F', ' '));
            root.SetAttributeValue(StringTable.GetString(-417506023), projectNumber);
            // The written origin is projectOrigin minus the rotated base point; for example
            // projectOrigin (10,5,0) with a rotated basePoint of (2,1,0) gives (8,4,0).
            Point3D origin = projectOrigin - PointMath.CreateRotation(rotation).Transform(basePoint);
            root.SetAttributeValue(StringTable.GetString(-417506032), origin.Format(StringTable.GetString(-417505945)));
            // Invariant culture keeps the decimal separator a dot regardless of the machine's
            // regional settings.
            root.SetAttributeValue(StringTable.GetString(-417506228), rotation.ToString(StringTable.GetString(-417505926), CultureInfo.InvariantCulture));
            root.SetAttributeValue(StringTable.GetString(-417505973), StringTable.GetString(-417505957));

            XElement source = new XElement(StringTable.GetString(-417505965));
            source.SetAttributeValue(StringTable.GetString(-417505625), StringTable.GetString(-417499921));
            source.SetAttributeValue(StringTable.GetString(-417505965), target);
            foreach (XElement extra in extraElements)
            {
                source.Add(extra);
            }
            source.SetAttributeValue(StringTable.GetString(-417505606), basePoint.Format(StringTable.GetString(-417505945)));
            root.Add(source);

            if (Levels != null)
            {
                foreach (LevelInfo level in Levels)
                {
                    XElement levelElement = new XElement(StringTable.GetString(-417505639));
                    root.Add(levelElement);
                    levelElement.SetAttributeValue(StringTable.GetString(-417504612), level.Name.Replace('\u001F', ' '));
                    levelElement.SetAttributeValue(StringTable.GetString(-417505555), level.Has3D.ToString());
                    levelElement.SetAttributeValue(StringTable.GetString(-417505567), level.ExternalID);
                    // Elevation is stored relative to projectOrigin.Y: an elevation of 12.5 with
                    // projectOrigin.Y 2.5 is written as "10".
                    levelElement.SetAttributeValue(StringTable.GetString(-417505552), (level.Elevation - projectOrigin.Y).ToString(CultureInfo.InvariantCulture));
                }
            }

            foreach (FileReference2 entry in entries)
            {
                root.Add(entry.ToXmlBasic(basePoint));
            }
            document.Save(Path.Combine(GetWorkingFolder(), StringTable.GetString(-417505600)));
        }

        /// <summary>
        /// Native export delegates to ExportFiltered and skips the manifest; otherwise the manifest
        /// is written first because the archive step reads it from disk.
        /// </summary>
        internal void ExportTo(string target)
        {
            if (UseNativeExport)
            {
                ExportFiltered(CADServiceCommandsCADProgramEnum.Revit, target, StringTable.GetString(-417499921));
                return;
            }
            AppLogger.GetInstance().Log(StringTable.GetString(-417505747), null, false, true);
            WriteManifest(target);
            tempArchivePath = TempStorage.CreateTempFile();
            // The temp file is deleted so the archive writer starts from a fresh path; this
            // archive lives outside the working folder, which is why Dispose deletes it
            // separately.
            File.Delete(tempArchivePath);
            ZipArchiveWriter archive = new ZipArchiveWriter(tempArchivePath, true);
            // Only non-external entries are packed, because their files are the ones expected in
            // the working folder.
            foreach (FileReference2 entry in entries.Where(item => !item.IsExternal))
            {
                archive.AddFile(Path.Combine(GetWorkingFolder(), entry.FilePath), entry.FilePath);
            }
            archive.AddFile(Path.Combine(GetWorkingFolder(), StringTable.GetString(-417505600)), StringTable.GetString(-417505600));
            archive.Close();
        }

        /// <summary>
        /// Produces two archives: one with the model entry and the program XML, and one with the
        /// drawing XML and every entry that is not an ExportResult2.
        /// </summary>
        private void ExportFiltered(CADServiceCommandsCADProgramEnum program, string target, string format)
        {
            WriteRevitXml(program, target, format);
            // A random name inside the working folder avoids collisions, and placing it there
            // means the recursive folder delete in Dispose also removes it.
            tempArchivePath = Path.ChangeExtension(Path.Combine(GetWorkingFolder(), Path.GetRandomFileName()), StringTable.GetString(-417505995));
            ZipArchiveWriter modelArchive = new ZipArchiveWriter(tempArchivePath, true);
            Predicate<FileReference2> nameMatch = PredicateCache.CachedNameMatch;
            if (nameMatch == null)
            {
                // The name-match predicate is created once and kept in a static field, so every
                // instance shares it.
                nameMatch = item => item.FilePath == StringTable.GetString(-417505884);
                PredicateCache.CachedNameMatch = nameMatch;
            }
            // Requires an entry whose FilePath matches that name; List.Find returns null otherwise
            // and the next line throws NullReferenceException.
            FileReference2 modelEntry = entries.Find(nameMatch);
            modelArchive.AddFile(Path.Combine(GetWorkingFolder(), modelEntry.FilePath), modelEntry.FilePath);
            // The program XML saved by WriteRevitXml is stored in the archive under the same entry
            // name the manifest uses.
            modelArchive.AddFile(Path.Combine(GetWorkingFolder(), StringTable.GetString(-417505732)), StringTable.GetString(-417505600));
            modelArchive.Close();

            WriteDrawingXml(program, target, format);
            secondaryArchivePath = Path.ChangeExtension(Path.Combine(GetWorkingFolder(), Path.GetRandomFileName()), StringTable.GetString(-417505787));
            ZipArchiveWriter drawingArchive = new ZipArchiveWriter(secondaryArchivePath, true);
            drawingArchive.AddFile(Path.Combine(GetWorkingFolder(), StringTable.GetString(-417505766)), StringTable.GetString(-417505600));
            foreach (FileReference2 entry in entries.Where(item => !(item is ExportResult2)))
            {
                drawingArchive.AddFile(Path.Combine(GetWorkingFolder(), entry.FilePath), entry.FilePath);
            }
            drawingArchive.Close();
            // Only the file name is recorded; the full path stays in secondaryArchivePath.
            archiveFileName = Path.GetFileName(secondaryArchivePath);
        }

        /// <summary>
        /// Writes the program XML: the element name and one of its attributes are the lowercased
        /// enum name, so CADServiceCommandsCADProgramEnum.Revit produces an element named "revit".
        /// </summary>
        private void WriteRevitXml(CADServiceCommandsCADProgramEnum program, string target, string format)
        {
            XDocument document = new XDocument(new XDeclaration(StringTable.GetString(-417505835), StringTable.GetString(-417506001), StringTable.GetString(-417506013)));
            XElement root = new XElement(StringTable.GetString(-417505995));
            document.Add(root);
            root.SetAttributeValue(StringTable.GetString(-417506033), projectName.Replace('\u001F', ' '));
            root.SetAttributeValue(StringTable.GetString(-417505973), StringTable.GetString(-417505957));
            root.SetAttributeValue(StringTable.GetString(-417506023), projectNumber);

            XElement programElement = new XElement(program.ToString().ToLower());
            programElement.SetAttributeValue(StringTable.GetString(-417505625), format);
            programElement.SetAttributeValue(program.ToString().ToLower(), target);
            programElement.SetAttributeValue(StringTable.GetString(-417505666), projectId);
            foreach (XElement extra in extraElements)
            {
                programElement.Add(extra);
            }
            programElement.SetAttributeValue(StringTable.GetString(-417505606), basePoint.Format(StringTable.GetString(-417505945)));
            root.Add(programElement);

            // Includes external entries plus the single entry whose FilePath matches the model
            // name; the filter delegate is created lazily and cached statically.
            Func<FileReference2, bool> filter = PredicateCache.CachedEnabledOrNamed ?? (PredicateCache.CachedEnabledOrNamed = PredicateCache.Instance.IsEnabledOrNamed);
            foreach (FileReference2 entry in entries.Where(filter))
            {
                root.Add(entry.ToXmlTagged(basePoint));
            }
            document.Save(Path.Combine(GetWorkingFolder(), StringTable.GetString(-417505732)));
        }

        /// <summary>
        /// Writes the drawing XML: root carries project number, computed origin and rotation, an
        /// info element carries name, id and fixed values, then one annotated element per entry,
        /// then levels.
        /// </summary>
        private void WriteDrawingXml(CADServiceCommandsCADProgramEnum program, string target, string format)
        {
            XDocument document = new XDocument(new XDeclaration(StringTable.GetString(-417505835), StringTable.GetString(-417506001), StringTable.GetString(-417506013)));
            XElement root = new XElement(StringTable.GetString(-417505677));
            root.SetAttributeValue(StringTable.GetString(-417505666), projectNumber);
            Point3D origin = projectOrigin - PointMath.CreateRotation(rotation).Transform(basePoint);
            root.SetAttributeValue(StringTable.GetString(-417506032), origin.Format(StringTable.GetString(-417505945)));
            root.SetAttributeValue(StringTable.GetString(-417506228), rotation.ToString(StringTable.GetString(-417505926), CultureInfo.InvariantCulture));
            document.Add(root);

            XElement info = new XElement(StringTable.GetString(-417505728));
            info.SetAttributeValue(StringTable.GetString(-417506799), projectName.Replace('\u001F', ' '));
            info.SetAttributeValue(StringTable.GetString(-417505705), StringTable.GetString(-417505372));
            info.SetAttributeValue(StringTable.GetString(-417505666), projectId);
            info.SetAttributeValue(StringTable.GetString(-417505973), StringTable.GetString(-417505957));
            root.Add(info);

            Func<FileReference2, bool> filter = PredicateCache.CachedNotFamilyFilter;
            if (filter == null)
            {
                filter = item => !(item is ExportResult2);
                PredicateCache.CachedNotFamilyFilter = filter;
            }
            foreach (FileReference2 entry in entries.Where(filter))
            {
                // Each included entry file is read fully into memory and hashed, so large files
                // cost both time and memory in proportion to their size.
                string hash = ComputeHash(File.ReadAllBytes(Path.Combine(GetWorkingFolder(), entry.FilePath)));
                root.Add(entry.ToXmlAnnotated(hash));
            }

            // The levels block is omitted entirely when Levels is null or empty, unlike the
            // manifest, which simply writes no level elements.
            if (Levels != null && Levels.Count > 0)
            {
                XElement levelsElement = new XElement(StringTable.GetString(-417505348));
                foreach (LevelInfo level in Levels)
                {
                    XElement levelElement = new XElement(StringTable.GetString(-417505357));
                    levelElement.SetAttributeValue(StringTable.GetString(-417504612), level.Name.Replace('\u001F', ' '));
                    levelElement.SetAttributeValue(StringTable.GetString(-417505666), level.ExternalID);
                    levelElement.SetAttributeValue(StringTable.GetString(-417505552), (level.Elevation - projectOrigin.Y).ToString(CultureInfo.InvariantCulture));
                    levelsElement.Add(levelElement);
                }
                root.Add(levelsElement);
            }
            document.Save(Path.Combine(GetWorkingFolder(), StringTable.GetString(-417505766)));
        }

        /// <summary>
        /// Takes the Base64 MD5 of the data, prefixes it with a StringTable string and passes the
        /// result to ComputeHashToken; identical file contents therefore yield identical tokens.
        /// </summary>
        private static string ComputeHash(byte[] data)
        {
            string prefix = StringTable.GetString(-417505401);
            return HashHelper.ComputeHashToken(prefix + HashHelper.GetMd5Base64(data));
        }

        /// <summary>
        /// The recursive delete also removes archives created inside the working folder;
        /// tempArchivePath is checked separately for the non-native case where it lives elsewhere.
        /// </summary>
        public void Dispose()
        {
            // All exceptions are swallowed, so disposal never throws; if the folder delete throws,
            // the separate archive delete is skipped.
            try
            {
                Directory.Delete(GetWorkingFolder(), true);
                if (tempArchivePath != null && File.Exists(tempArchivePath))
                {
                    File.Delete(tempArchivePath);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Holds static, lazily filled delegate slots shared by all ExportOptions instances;
        /// Instance supplies the target for method-group delegates.
        /// </summary>
        [Serializable]
        internal sealed class PredicateCache
        {
            public static Func<FileReference2, bool> CachedSelector;
            public static Predicate<FileReference2> CachedNameMatch;
            public static Func<FileReference2, bool> CachedPassThrough;
            public static Func<FileReference2, bool> CachedEnabledOrNamed;
            public static Func<FileReference2, bool> CachedNotFamilyFilter;
            public static readonly PredicateCache Instance = new PredicateCache();

            /// <summary>
            /// Accepts external entries, and otherwise only the entry whose FilePath equals the
            /// model name string.
            /// </summary>
            internal bool IsEnabledOrNamed(FileReference2 entry)
            {
                if (entry.IsExternal)
                {
                    return true;
                }
                return entry.FilePath == StringTable.GetString(-417505884);
            }
        }
    }

    private sealed class ElementFilter2
    {
        /// <summary>
        /// Must be set before Matches is called; a null Predicate makes the call throw
        /// NullReferenceException.
        /// </summary>
        public Func<Element, bool> Predicate;

        internal bool Matches(Element element)
        {
            return Predicate(element);
        }
    }

    private sealed class FragmentItem
    {
        public ExportOptions Package;

        /// <summary>
        /// Accepts external entries always; in native export mode it accepts every entry.
        /// </summary>
        internal bool MatchesPackage(FileReference2 entry)
        {
            if (entry.IsExternal)
            {
                return true;
            }
            return Package.UseNativeExport;
        }
    }

    private sealed class FileMatchFilter
    {
        public SetupWizard.ExportOptions.ExportItem Target;

        /// <summary>
        /// Matches a file to the target item by comparing the file's ExternalID with the item's
        /// ExternalId.
        /// </summary>
        internal bool MatchesFile(PririLorFile file)
        {
            return file.ExternalID == Target.ExternalId;
        }
    }

    private sealed class AssemblyTypeFilter<T>
    {
        public Type TargetType;

        /// <summary>
        /// Matches strict subtypes and implementers of TargetType only: the type itself returns
        /// false, unrelated types return false.
        /// </summary>
        internal bool IsTypeMatch(Type type)
        {
            if (type == TargetType)
            {
                return false;
            }
            return TargetType.IsAssignableFrom(type);
        }
    }

    private sealed class BoxUploadSession : BoxFolderProvider
    {
        public BoxUploadSession(string serviceUrl, int projectId, string userName, int timeoutMinutes)
            : base(serviceUrl, projectId, userName, CADProgramEnum.Revit)
        {
            // Converts minutes to milliseconds, e.g. 5 minutes becomes 300000; the CAD program
            // passed to the base is fixed to Revit.
            TimeoutMilliseconds = timeoutMinutes * 60 * 1000;
        }
    }

    private sealed class ViewIdFilter
    {
        public View View;

        /// <summary>
        /// Selects holders whose view has the same element id as the captured View.
        /// </summary>
        internal bool MatchesView(ViewInfoSource.ElementHolder holder)
        {
            return holder.View.Id == View.Id;
        }
    }

    private sealed class TimedFileRequest : KeywordGuard
    {
        public TimedFileRequest(string address, string fileName, int timeoutMinutes)
            : base(address, fileName)
        {
            // Same minute-to-millisecond conversion as BoxUploadSession: 2 minutes becomes 120000.
            TimeoutMilliseconds = timeoutMinutes * 60 * 1000;
        }
    }

    private sealed partial class DocumentCache
    {
        private Document document;
        /// <summary>
        /// Starts false and is set outside this constructor.
        /// </summary>
        private bool exported;
        private FaceSignatureCache pdfLinks;
        private List<Element> elements = new List<Element>();
        /// <summary>
        /// Counts keyed by storage type, display unit and parameter group, plus categories keyed by
        /// int; all start empty and are filled outside this constructor.
        /// </summary>
        private Dictionary<StorageType, int> storageTypeCounts = new Dictionary<StorageType, int>();
        private Dictionary<int, Category> categories = new Dictionary<int, Category>();
        private Dictionary<DisplayUnitType, int> unitTypeCounts = new Dictionary<DisplayUnitType, int>();
        private Dictionary<BuiltInParameterGroup, int> groupCounts = new Dictionary<BuiltInParameterGroup, int>();

        /// <summary>
        /// Only stores the document and the face-signature cache; all collections start empty.
        /// </summary>
        public DocumentCache(Document document, FaceSignatureCache pdfLinks)
        {
            this.document = document;
            this.pdfLinks = pdfLinks;
        }
    }
}
