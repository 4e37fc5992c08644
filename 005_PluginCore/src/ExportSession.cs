/*
 * Manages a per-export working directory and turns the files placed in it, plus the project
 * metadata held in public fields, into one or two archives. Callers put each file named by an
 * ExportFiles entry's _Name into WorkDirectory, fill the fields, then call Export. Export picks a
 * layout from the first hidden entry's type and the simple-layout flag. Each layout writes one or
 * two XML metadata documents into WorkDirectory and packs them with ArchiveWriter, leaving its
 * results in TempArchivePath, OverflowArchivePath and ArchiveFileName. Dispose, or the finalizer,
 * deletes the working directory and the temporary archive.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using PluginCore.RPC;

/// <summary>
/// A class to help managing and keeping track of a plugin's
/// intermediate data and generated artifacts duuring export.
/// </summary>
sealed class ExportSession : IDisposable
{
    #region Constants

    /// <summary>
    /// Serves both as the XML root element name and as the extension given to the main archive in
    /// ZipPackage and ZipLocationPackage.
    /// </summary>
    const string DataRootName = "dataroot";
    /// <summary>
    /// These names are read once from StringTable when the type is initialized and are used below
    /// as file names, archive entry names, XML names and number formats.
    /// </summary>
    static readonly string MetaDataFileName = StringTable.Get(-417505600);
    static readonly string LocationFileName = StringTable.Get(-417505732);
    static readonly string LinkFileName = StringTable.Get(-417505766);
    static readonly string MainFileName = StringTable.Get(-417505884);
    static readonly string PointFormat = StringTable.Get(-417505945);
    static readonly string DataArchiveExtension = StringTable.Get(-417562906);
    static readonly string LinkArchiveExtension = StringTable.Get(-417505787);
    static readonly string ZeroElevation = StringTable.Get(-417528113);
    static readonly string HashPrefix = StringTable.Get(-417505401);
    static readonly string LinkRootName = StringTable.Get(-417505677);
    static readonly string LinkElementName = StringTable.Get(-417505728);
    static readonly string LinkNameAttribute = StringTable.Get(-417506799);
    static readonly string LinkTypeAttribute = StringTable.Get(-417505705);
    static readonly string LinkTypeValue = StringTable.Get(-417505372);
    static readonly string LevelsElementName = StringTable.Get(-417505348);
    static readonly string LevelElementName = StringTable.Get(-417505357);
    #endregion

    #region Private Fields

    /// <summary>
    /// Backing field for WorkDirectory, set only by Initialize after the directory has been
    /// created.
    /// </summary>
    string _data_directory;
    /// <summary>
    /// When true, Export uses the location-and-link layout even if the first hidden entry is not an
    /// ImageFile, unless that entry is an XmlAttributeElement.
    /// </summary>
    bool _UseSimpleLayout;
    bool _IncludeDrawing;
    #endregion

    #region Public Fields

    /// <summary>
    /// Every metadata writer calls Replace on ProjectName, so it must be set before Export; a null
    /// value throws NullReferenceException.
    /// </summary>
    public string ProjectName;
    public string ProjectKey;
    /// <summary>
    /// Origin, BaseHeight and Offset feed the document_units value in PrepareDataPackage and
    /// PrepareLinkXML; Origin.Y is also subtracted from each level elevation.
    /// </summary>
    public Point3D Origin;
    public double BaseHeight;
    public Point3D Offset;
    /// <summary>
    /// May stay null, in which case no level output is written.
    /// </summary>
    public List<LevelInfo> Levels;
    public int PageCount;
    public int Revision;
    public int Version;
    public string Caption;
    public bool IsLocked;
    /// <summary>
    /// Set by Export to the main archive path; in the single-archive layout it comes from
    /// TempStorage.CreateTempFile, otherwise it lies inside WorkDirectory.
    /// </summary>
    public string TempArchivePath;
    /// <summary>
    /// Set only by the location layout, to the link archive inside WorkDirectory.
    /// </summary>
    public string OverflowArchivePath;
    public string Remark;
    public string LinkKey;
    public string Description;
    /// <summary>
    /// File name, without folder, of the secondary archive, set by ZipPackage and
    /// ZipLocationPackage; the archive itself sits in WorkDirectory.
    /// </summary>
    public string ArchiveFileName;
    public DrawingInfo Drawing;
    public string Note;
    /// <summary>
    /// Each entry's _Name is both the file name under WorkDirectory and the entry name inside the
    /// archives; _IsHidden and the entry's runtime type steer Export and the filters below.
    /// </summary>
    public List<ExportFile> ExportFiles = new List<ExportFile>();
    /// <summary>
    /// Appended under the CAD program element by PrepareDataPackage, PrepareSourceXML and
    /// PrepareLocationXML.
    /// </summary>
    public List<XElement> ExtraElements = new List<XElement>();
    #endregion

    #region Constructors

    /// <summary>
    /// Uses the given path as the working directory; Initialize throws if a file or directory
    /// already exists there.
    /// </summary>
    public ExportSession(string data_directory)
    {
        Initialize(data_directory);
    }

    public ExportSession()
    {
        // Borrows a unique temp file name and deletes the file, so Initialize can create a
        // directory with that name instead.
        string data_directory = TempStorage.CreateTempFile();

        // remove if exists since we'll need to create a new folder
        File.Delete(data_directory);

        Initialize(data_directory);
    }
    #endregion

    #region Public Properties
    public string WorkDirectory
    {
        get => _data_directory;
        private set => _data_directory = value;
    }
    #endregion

    #region Public methods

    public bool GetUseSimpleLayout()
    {
        return _UseSimpleLayout;
    }

    public void SetUseSimpleLayout(bool value)
    {
        _UseSimpleLayout = value;
    }

    public bool GetIncludeDrawing()
    {
        return _IncludeDrawing;
    }

    public void SetIncludeDrawing(bool value)
    {
        _IncludeDrawing = value;
    }

    /// <summary>
    /// Generate the xml data and bundle the files in the archive
    /// layout that fits the exported content.
    /// </summary>
    public void Export
    (
        CADServiceCommandsCADProgramEnum program,
        string cad_job_id,
        string cadProgramVersion,
        string job_id
    )
    {
        // The first hidden entry decides the layout; with no hidden entry, first is null and both
        // type tests below fail.
        ExportFile first = ExportFiles.Find(_ => _._IsHidden);

        // XmlAttributeElement entries get a main archive plus a separate data archive.
        if (first is XmlAttributeElement)
        {
            ZipPackage(program, cad_job_id, cadProgramVersion, job_id);
            return;
        }

        // ImageFile entries, or the simple-layout flag, get a location archive plus a link
        // archive.
        if (first is ImageFile || GetUseSimpleLayout())
        {
            ZipLocationPackage(program, cad_job_id, cadProgramVersion, job_id);
            return;
        }

        // Every other case, including having no hidden entry without simple layout, produces one
        // archive holding all visible files and the metadata.
        PrepareUploadPackage(program, cad_job_id, cadProgramVersion, job_id);
    }
    #endregion

    #region Private methods

    /// <summary>
    /// Generate the source xml data and compress it with all
    /// visible files in a temporary archive.
    /// </summary>
    private void PrepareUploadPackage
    (
        CADServiceCommandsCADProgramEnum program,
        string cad_job_id,
        string cadProgramVersion,
        string job_id
    )
    {
        // Writes MetaDataFileName into WorkDirectory, which is read back when it is added to the
        // archive below.
        PrepareDataPackage(program, cad_job_id, cadProgramVersion, job_id);

        // Only the unique name is wanted, so the empty temp file is deleted before ArchiveWriter
        // writes to that path.
        TempArchivePath = TempStorage.CreateTempFile();
        File.Delete(TempArchivePath);

        var brhutil = new ArchiveWriter(TempArchivePath, true);

        // add the files to the archive
        foreach (var f in ExportFiles.Where(_ => !_._IsHidden))
        {
            // Hidden entries are described in the metadata, but their files are not packed here.
            brhutil.AddFile(Path.Combine(WorkDirectory, f._Name), f._Name);
        }
        // add the source file last
        brhutil.AddFile(Path.Combine(WorkDirectory, MetaDataFileName), MetaDataFileName);
        brhutil.Close();
        return;
    }

    /// <summary>
    /// Generate the source xml data, bundle the main file with it
    /// and put the remaining files in a separate data archive.
    /// </summary>
    private void ZipPackage
    (
        CADServiceCommandsCADProgramEnum program,
        string cad_job_id,
        string cadProgramVersion,
        string job_id
    )
    {
        // create the files and save them
        PrepareSourceXML(program, cad_job_id, cadProgramVersion, job_id);

        // create an archive
        TempArchivePath = Path.ChangeExtension(
            Path.Combine(WorkDirectory, Path.GetRandomFileName()), DataRootName);

        // The main archive takes only the file named MainFileName and the metadata.
        var _ArchiveOperation = new ArchiveWriter(TempArchivePath, true);

        // An entry named MainFileName must exist; otherwise mainFile is null and the next call
        // throws NullReferenceException.
        ExportFile mainFile = ExportFiles.Find(_ => _._Name == MainFileName);
        _ArchiveOperation.AddFile(
            Path.Combine(WorkDirectory, mainFile._Name), mainFile._Name);
        _ArchiveOperation.AddFile(
            Path.Combine(WorkDirectory, MetaDataFileName), MetaDataFileName);

        // Second archive with its own random name and DataArchiveExtension, kept inside
        // WorkDirectory so Dispose removes it with the folder.
        var dataArchivePath = Path.ChangeExtension(
            Path.Combine(WorkDirectory, Path.GetRandomFileName()), DataArchiveExtension);
        var dataArchive = new ArchiveWriter(dataArchivePath, true);

        // Packs every entry that is not an ImportFormatInfo, including hidden entries and the main
        // file.
        foreach (var plrrgMTEFileName in ExportFiles.Where(_ => !(_ is ImportFormatInfo)))
        {
            dataArchive.AddFile(
                Path.Combine(WorkDirectory, plrrgMTEFileName._Name), plrrgMTEFileName._Name);
        }

        dataArchive.Close();
        // Only the name is kept; the full path is WorkDirectory plus this name.
        ArchiveFileName = Path.GetFileName(dataArchivePath);

        //close it 
        _ArchiveOperation.Close();
    }

    /// <summary>
    /// Generate location and link packages and bundle them individualy.
    /// </summary>
    private void ZipLocationPackage
    (
        CADServiceCommandsCADProgramEnum program,
        string cad_job_id,
        string cadProgramVersion,
        string job_id
        ) 
    {
        // Writes LocationFileName, which is stored in the archive under MetaDataFileName so every
        // layout exposes its metadata under the same entry name.
        PrepareLocationXML(program, cad_job_id, cadProgramVersion, job_id);

        TempArchivePath = Path.ChangeExtension(Path.Combine(WorkDirectory, Path.GetRandomFileName()), DataRootName);
        var zLocationUtility = new ArchiveWriter(TempArchivePath, true);

        ExportFile mainFile = ExportFiles.Find(_ => _._Name == MainFileName);
        zLocationUtility.AddFile(
                Path.Combine(WorkDirectory, mainFile._Name),
                mainFile._Name);

        zLocationUtility.AddFile(
                Path.Combine(WorkDirectory, LocationFileName),
                MetaDataFileName);

        // close it 
        zLocationUtility.Close();

        // Runs after the first archive is closed and reads every non-ImportFormatInfo file to hash
        // it, so those files must already exist in WorkDirectory.
        PrepareLinkXML(program, cad_job_id, cadProgramVersion, job_id);

        OverflowArchivePath = Path.ChangeExtension(Path.Combine(WorkDirectory, Path.GetRandomFileName()), LinkArchiveExtension);
        var archive = new ArchiveWriter(OverflowArchivePath, true);

        // The link document is also stored under MetaDataFileName, followed by the same set of
        // files it lists hashes for.
        archive.AddFile(Path.Combine(WorkDirectory, LinkFileName), MetaDataFileName);

        foreach (var plrrgMTEFileName in ExportFiles.Where(_ => !(_ is ImportFormatInfo)))
        {
            archive.AddFile(
                Path.Combine(WorkDirectory, plrrgMTEFileName._Name), plrrgMTEFileName._Name);
        }

        //close it 
        archive.Close();

        // Here ArchiveFileName names the link archive, matching OverflowArchivePath.
        ArchiveFileName = Path.GetFileName(OverflowArchivePath);
    }

    /// <summary>
    /// Helper function to set the program specific data parts
    /// </summary>
    private void PrepareDataPackage(
        CADServiceCommandsCADProgramEnum program,
        string cad_job_id,
        string cadProgramVersion,
        string job_id)
    {
        // Builds the full metadata for the single-archive layout: project attributes, the program
        // element, levels and one element per export file.
        var document = new XDocument(
            new XDeclaration("1.0", "utf-8", "yes"));

        var root = new XElement(DataRootName);
        document.Add(root);

        // Replaces the U+001F unit separator with a space, as every writer does for project and
        // level names.
        root.SetAttributeValue("document_name", ProjectName.Replace('\u001F', ' '));
        root.SetAttributeValue("document_guid", ProjectKey);
        // Same expression as in PrepareLinkXML, formatted with PointFormat.
        root.SetAttributeValue("document_units", (Origin - PointMath.FromHeight(BaseHeight).Apply(Offset)).Format(PointFormat));
        // Fixed eight decimals in invariant culture, so 12.5 becomes 12.50000000 whatever the
        // machine locale.
        root.SetAttributeValue("document_elevation", BaseHeight.ToString("F8", System.Globalization.CultureInfo.InvariantCulture));
        root.SetAttributeValue("day_night", "day");

        // add the cad program data
        var source = new XElement(program.ToString().ToLower());
        // The element and one of its attributes are both named after the lower-cased enum member;
        // that attribute carries cad_job_id.
        source.SetAttributeValue("program", cadProgramVersion);
        source.SetAttributeValue(program.ToString().ToLower(), cad_job_id);
        // job_id is left out when it is null, empty or whitespace.
        if (!string.IsNullOrWhiteSpace(job_id))
        {
            source.SetAttributeValue("job_id", job_id);
        }

        // add extra data if exists
        foreach (XElement old in ExtraElements)
        {
            // Each extra element goes under the program element; LINQ to XML copies an element
            // that already has a parent rather than moving it.
            source.Add(old);
        }

        // add the offset.
        source.SetAttributeValue("LBD", Offset.Format(PointFormat));

        root.Add(source);

        // A null Levels list adds nothing; each level becomes a level element directly under the
        // root.
        if (Levels != null)
            foreach (var lvl in Levels)
            {
                var xLevel = new XElement("level");
                root.Add(xLevel);

                xLevel.SetAttributeValue("name", lvl.Name.Replace('\u001F', ' '));
                xLevel.SetAttributeValue("has3d", lvl.Has3D.ToString());
                xLevel.SetAttributeValue("external_id", lvl.ExternalID);
                // Elevation is relative to Origin.Y, so 3.5 with Origin.Y at 1.5 is written as 2.
                xLevel.SetAttributeValue("elevation", (lvl.Elevation - Origin.Y).ToString(System.Globalization.CultureInfo.InvariantCulture));
            }

        // add the other meta data.
        foreach (var plrrgFileInfo in ExportFiles)
        {
            // All entries, hidden ones included, are described, each through ToElement with the
            // current Offset.
            root.Add(plrrgFileInfo.ToElement(Offset));
        }


        // Overwrites any earlier metadata file in WorkDirectory.
        document.Save(Path.Combine(WorkDirectory, MetaDataFileName));
        return;
    }

    /// <summary>
    /// Generate the source xml data without levels.
    /// </summary>
    private void PrepareSourceXML
    (
        CADServiceCommandsCADProgramEnum program,
        string cad_job_id,
        string cadProgramVersion,
        string job_id
    )
    {
        // Variant for ZipPackage with fixed zero units and elevation, an extra uses_pc flag and no
        // levels.
        var document = new XDocument(
            new XDeclaration("1.0", "utf-8", "yes"));

        var root = new XElement(DataRootName);
        document.Add(root);

        root.SetAttributeValue("document_name", ProjectName.Replace('\u001F', ' '));
        root.SetAttributeValue("document_guid", ProjectKey);
        // Point3D.Zero() is written through its string conversion rather than through PointFormat.
        root.SetAttributeValue("document_units", Point3D.Zero());
        root.SetAttributeValue("document_elevation", ZeroElevation);
        root.SetAttributeValue("day_night", "day");
        // Written as the XML boolean text true or false.
        root.SetAttributeValue("uses_pc", IsLocked);

        // here the cad program data is saved.
        var source = new XElement(program.ToString().ToLower());
        {
            source.SetAttributeValue("program", cadProgramVersion);
            source.SetAttributeValue(program.ToString().ToLower(), cad_job_id);

            if (!string.IsNullOrWhiteSpace(job_id))
            {
                source.SetAttributeValue("job_id", job_id);
            }

            // add extra data if exists
            foreach (XElement old in ExtraElements)
            {
                source.Add(old);
            }

            // add the offset.
            source.SetAttributeValue("LBD", Offset.Format(PointFormat));

            root.Add(source);
        }

        // then, add the other meta data.
        foreach (var plrrgFileInfo in ExportFiles)
        {
            root.Add(plrrgFileInfo.ToElement(Offset));
        }

        document.Save(Path.Combine(WorkDirectory, MetaDataFileName));
        return;
    }

    /// <summary>
    /// Generate the location xml data for the hidden and main files.
    /// </summary>
    private void PrepareLocationXML
    (
        CADServiceCommandsCADProgramEnum program,
        string cad_job_id,
        string cadProgramVersion,
        string job_id
    )
    {
        // Variant for the location layout that uses scene_guid instead of document_guid and
        // carries no units, elevation or levels.
        var document = new XDocument(
            new XDeclaration("1.0", "utf-8", "yes"));

        var root = new XElement(DataRootName);
        document.Add(root);
        root.SetAttributeValue("document_name", ProjectName.Replace('\u001F', ' '));
        root.SetAttributeValue("scene_guid", ProjectKey);
        root.SetAttributeValue("day_night", "day");

        // here the cad program data is saved.
        var source = new XElement(program.ToString().ToLower());
        {
            source.SetAttributeValue("program", cadProgramVersion);
            source.SetAttributeValue(program.ToString().ToLower(), cad_job_id);

            if (!string.IsNullOrWhiteSpace(job_id))
            {
                source.SetAttributeValue("job_id", job_id);
            }

            // add extra data if exists
            foreach (XElement old in ExtraElements)
            {
                source.Add(old);
            }

            source.SetAttributeValue("LBD", Offset.Format(PointFormat));
            root.Add(source);
        }

        // then, add the other meta data.
        foreach (var plrrgFileInfo in ExportFiles.Where(_ => _._IsHidden || _._Name == MainFileName))
        {
            // Only hidden entries and the main file are listed, each through ToLocationElement.
            root.Add(plrrgFileInfo.ToLocationElement(Offset));
        }

        // Saved under LocationFileName so it is not overwritten by the link document written
        // afterwards.
        document.Save(Path.Combine(WorkDirectory, LocationFileName));
        return;
    }

    /// <summary>
    /// Generate the link xml data with content hashes and levels.
    /// </summary>
    private void PrepareLinkXML
    (
        CADServiceCommandsCADProgramEnum program,
        string cad_job_id,
        string cadProgramVersion,
        string job_id
    )
    {
        // Link document for the overflow archive, using LinkRootName as its root rather than
        // DataRootName.
        var document = new XDocument(
            new XDeclaration("1.0", "utf-8", "yes"));

        var root = new XElement(LinkRootName);
        root.SetAttributeValue("scene_guid", ProjectKey);
        root.SetAttributeValue("document_units", (Origin - PointMath.FromHeight(BaseHeight).Apply(Offset)).Format(PointFormat));
        root.SetAttributeValue("document_elevation", BaseHeight.ToString("F8", System.Globalization.CultureInfo.InvariantCulture));
        document.Add(root);

        var link = new XElement(LinkElementName);
        link.SetAttributeValue(LinkNameAttribute, ProjectName.Replace('\u001F', ' '));
        link.SetAttributeValue(LinkTypeAttribute, LinkTypeValue);
        link.SetAttributeValue("day_night", "day");
        // The link element carries LinkKey, while the root carries ProjectKey.
        link.SetAttributeValue("scene_guid", LinkKey);
        root.Add(link);

        foreach (var plrrgFileInfo in ExportFiles.Where(_ => !(_ is ImportFormatInfo)))
        {
            // Reads each whole file into memory to compute its tag; a missing file throws before
            // the document is saved.
            string hash = CreateEtag(File.ReadAllBytes(Path.Combine(WorkDirectory, plrrgFileInfo._Name)));
            root.Add(plrrgFileInfo.ToHashedElement(hash));
        }

        // The levels wrapper is written only when at least one level exists.
        if (Levels != null && Levels.Count > 0)
        {
            var xLevels = new XElement(LevelsElementName);
            foreach (LevelInfo lvl in Levels)
            {
                var xLevel = new XElement(LevelElementName);
                xLevel.SetAttributeValue("name", lvl.Name.Replace('\u001F', ' '));
                // Here ExternalID is written as scene_guid, where PrepareDataPackage writes it as
                // external_id.
                xLevel.SetAttributeValue("scene_guid", lvl.ExternalID);
                xLevel.SetAttributeValue("elevation", (lvl.Elevation - Origin.Y).ToString(System.Globalization.CultureInfo.InvariantCulture));
                xLevels.Add(xLevel);
            }
            root.Add(xLevels);
        }

        document.Save(Path.Combine(WorkDirectory, LinkFileName));
        return;
    }

    /// <summary>
    /// Used to create a web asset tag from file content.
    /// </summary>
    private static string CreateEtag(byte[] b)
    {
        // Prefixes the Base64 MD5 of the content with HashPrefix and passes the combined text to
        // HashHelper.ComputeHashToken.
        string md5 = HashPrefix;
        return HashHelper.ComputeHashToken(md5 + HashHelper.GetMd5Base64(b));
    }

    private void Initialize(string dataDirectory)
    {
        // A fresh directory is required because Dispose deletes WorkDirectory recursively; reusing
        // an existing folder would erase whatever it held before.
        if (File.Exists(dataDirectory))
            throw new Exception("Package folder is a file!");

        if (Directory.Exists(dataDirectory))
            throw new Exception("Package folder already exists - should be unique!");

        Directory.CreateDirectory(dataDirectory);
        WorkDirectory = dataDirectory;
        return;
    }
    #endregion

    #region IDisposable

    bool _IsDisposed;

    /// <summary>
    /// Runs cleanup when Dispose was never called, so the working directory is still removed.
    /// </summary>
    ~ExportSession()
    {
        ReleaseResources(false);
    }

    public void Dispose()
    {
        ReleaseResources(true);
        // Prevents the finalizer from running cleanup a second time.
        GC.SuppressFinalize(this);
    }

    protected void ReleaseResources(bool b)
    {
        // Repeated calls do nothing.
        if (_IsDisposed) return;
        try
        {
            if (Directory.Exists(WorkDirectory))
            {
                Directory.Delete(WorkDirectory, true);
            }

            // remove the temporary archive
            if (TempArchivePath != null && File.Exists(TempArchivePath))
            {
                File.Delete(TempArchivePath);
            }
        }
        catch (Exception)
        { }

        // Set even when deletion failed, because errors above are swallowed, so cleanup is not
        // retried.
        _IsDisposed = true;
    }
    #endregion
}
