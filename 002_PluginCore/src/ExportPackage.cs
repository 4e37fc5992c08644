/*
 * Builds an export package in a newly created working directory. Callers fill the public fields
 * and Items, then call Export. Export picks one of three layouts from the first linked item's type
 * and the multi-sheet flag. Each layout writes an XML descriptor into OutputDirectory, then zips
 * it with item files through PackageZipWriter, and records the results in TempArchivePath,
 * SecondaryArchivePath and SecondaryArchiveName. Item files must already sit under OutputDirectory
 * at their relative Path before Export runs, because every layout reads them from there. Dispose
 * removes the working directory and the temporary archive.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using PluginCore.RPC;

internal sealed class ExportPackage : IDisposable
{
	/*private fields*/
	private string _outputDirectory;
	/// <summary>
	/// Read by Export: when set, a package whose linked item is not an AttributedItem takes the
	/// background layout even if no DimensionedItem is linked.
	/// </summary>
	private bool _isMultiSheet;
	private bool _isExternal;
	/// <summary>
	/// Guards ReleaseResources so that cleanup runs at most once per instance.
	/// </summary>
	private bool _disposed;

	/*public fields*/
	public string ProjectName;
	public string ProjectKey;
	/// <summary>
	/// Subtracted from the rotated Location to form the written offset, and its Y is subtracted
	/// from each level elevation.
	/// </summary>
	public Vector3D BaseOrigin;
	/// <summary>
	/// Rotation about Y applied to Location before the offset is taken; written with the invariant
	/// culture so the decimal separator never depends on locale.
	/// </summary>
	public double Angle;
	public Vector3D Location;
	public List<LevelInfo> Levels;
	public int Revision, Generation, Sequence;
	public string Description;
	public bool IsPublished;
	/// <summary>
	/// Set by Export. The legacy layout puts it in a separate temp location, while the view and
	/// background layouts create it inside OutputDirectory.
	/// </summary>
	public string TempArchivePath;
	public string SecondaryArchivePath;
	public string Tag;
	public string ViewKey;
	public string Notes;
	public string SecondaryArchiveName;
	public DrawingInfo CurrentDrawing;
	public string Comment;
	/// <summary>
	/// Each Path is relative to OutputDirectory. IsLinked and the concrete item type decide the
	/// layout, and ConstantNameDescriptor items are left out of secondary archives and sheet
	/// hashes.
	/// </summary>
	public List<FileNode> Items = new List<FileNode>();
	/// <summary>
	/// Appended under the program-specific element of the model, view and background descriptors.
	/// </summary>
	public List<XElement> ExtraElements = new List<XElement>();

	/// <summary>
	/// The path must not exist yet as a file or a directory, otherwise Initialise throws.
	/// </summary>
	public ExportPackage(string path)
	{
		Initialise(path);
	}

	/// <summary>
	/// AppPaths.CreateTempFile() returns a path where an empty file already exists; it is deleted first so
	/// Initialise does not reject it and the path is reused as a directory.
	/// </summary>
	public ExportPackage()
	{
		var tempPath = AppPaths.CreateTempFile();
		File.Delete(tempPath);
		Initialise(tempPath);
	}

	public string OutputDirectory
	{
		get => this._outputDirectory;
		private set => this._outputDirectory = value;
	}

	public bool GetMultiSheet()
	{
		return this._isMultiSheet;
	}

	public void SetMultiSheet(bool value)
	{
		this._isMultiSheet = value;
	}

	public bool GetExternal()
	{
		return this._isExternal;
	}

	public void SetExternal(bool value)
	{
		this._isExternal = value;
	}

	/// <summary>
	/// Refusing an existing path means the directory that ReleaseResources later deletes
	/// recursively is always one this instance created.
	/// </summary>
	private void Initialise(string path)
	{
		if ((File.Exists(path)))
			throw new Exception(StringResolver.Decode(344066568));
		if ((Directory.Exists(path)))
			throw new Exception(StringResolver.Decode(344066644));

		Directory.CreateDirectory(path);
		OutputDirectory = path;
	}

	/// <summary>
	/// Only the first item with IsLinked is looked at. A linked AttributedItem gives the view
	/// layout whatever the multi-sheet flag. A DimensionedItem or the flag gives the background
	/// layout. With no linked item, Find returns null, both type tests fail, and without the flag
	/// the legacy layout is written.
	/// </summary>
	public void Export(CADServiceCommandsCADProgramEnum cadProgram, string programValue, string commandID, string externalID)
	{
		var linkedItem = this.Items.Find(x => x.IsLinked);

		if (linkedItem is AttributedItem)
		{
			this.WriteViewPackage(cadProgram, programValue, commandID, externalID);
			return;
		}

		if (linkedItem is DimensionedItem || GetMultiSheet())
		{
			this.WriteBackgroundPackage(cadProgram, programValue, commandID, externalID);
			return;
		}

		this.WriteLegacyPackage(cadProgram, programValue, commandID, externalID);
	}

	/// <summary>
	/// Produces a single archive. The descriptor must be saved first because it is added as the
	/// final entry.
	/// </summary>
	private void WriteLegacyPackage(CADServiceCommandsCADProgramEnum cadProgram, string programValue, string commandID, string externalID)
	{
		WriteModelInformationFile(cadProgram, programValue, commandID, externalID);

		this.TempArchivePath = AppPaths.CreateTempFile();
		// The temp helper leaves an empty file at the path, so it is deleted before the zip writer
		// opens the same path.
		File.Delete(this.TempArchivePath);

		var archive = new PackageZipWriter(this.TempArchivePath, true);

		// Linked items are listed in the descriptor but their files are not packed here.
		foreach (var item in this.Items.Where(x => !x.IsLinked))
			archive.AddFileEntry(Path.Combine(OutputDirectory, item.Path), item.Path);

		archive.AddFileEntry(Path.Combine(OutputDirectory, StringResolver.Decode(344066430)), StringResolver.Decode(344066430));
		archive.Close();
	}

	/// <summary>
	/// The primary archive holds only the main item and the descriptor. The secondary archive holds
	/// every item that is not a ConstantNameDescriptor. Both archives get random names inside
	/// OutputDirectory, and only the secondary one's file name is kept.
	/// </summary>
	private void WriteViewPackage(CADServiceCommandsCADProgramEnum cadProgram, string programValue, string commandID, string externalID)
	{
		WriteViewDescriptor(cadProgram, programValue, commandID, externalID);

		this.TempArchivePath = Path.ChangeExtension(Path.Combine(OutputDirectory, Path.GetRandomFileName()), StringResolver.Decode(344066699));
		var archive = new PackageZipWriter(this.TempArchivePath, true);

		// An item with this fixed path must exist; otherwise Find returns null and the next line
		// throws.
		var mainFile = this.Items.Find(x => x.Path == StringResolver.Decode(344066586));
		archive.AddFileEntry(Path.Combine(OutputDirectory, mainFile.Path), mainFile.Path);
		archive.AddFileEntry(Path.Combine(OutputDirectory, StringResolver.Decode(344066430)), StringResolver.Decode(344066430));

		var secondaryPath = Path.ChangeExtension(Path.Combine(OutputDirectory, Path.GetRandomFileName()), StringResolver.Decode(344140120));
		var secondaryArchive = new PackageZipWriter(secondaryPath, true);

		foreach (var item in this.Items.Where(x => !(x is ConstantNameDescriptor)))
			secondaryArchive.AddFileEntry(Path.Combine(OutputDirectory, item.Path), item.Path);

		secondaryArchive.Close();
		this.SecondaryArchiveName = Path.GetFileName(secondaryPath);

		archive.Close();
	}

	/// <summary>
	/// Writes two descriptors and two archives in sequence. The background descriptor and the sheet
	/// descriptor are saved under their own file names but stored in each archive under the same
	/// entry name the other layouts use.
	/// </summary>
	private void WriteBackgroundPackage(CADServiceCommandsCADProgramEnum cadProgram, string programValue, string commandID, string externalID)
	{
		WriteBackgroundDescriptor(cadProgram, programValue, commandID, externalID);

		this.TempArchivePath = Path.ChangeExtension(Path.Combine(OutputDirectory, Path.GetRandomFileName()), StringResolver.Decode(344066699));
		var archive = new PackageZipWriter(this.TempArchivePath, true);

		var primaryFile = this.Items.Find(x => x.Path == StringResolver.Decode(344066586));
		archive.AddFileEntry(Path.Combine(OutputDirectory, primaryFile.Path), primaryFile.Path);
		archive.AddFileEntry(Path.Combine(OutputDirectory, StringResolver.Decode(344066434)), StringResolver.Decode(344066430));
		archive.Close();

		// Runs after the primary archive is closed and hashes each packed item file, so those
		// files must still be present.
		WriteSheetDescriptor(cadProgram, programValue, commandID, externalID);

		this.SecondaryArchivePath = Path.ChangeExtension(Path.Combine(OutputDirectory, Path.GetRandomFileName()), StringResolver.Decode(344066491));
		var secondaryArchive = new PackageZipWriter(this.SecondaryArchivePath, true);

		secondaryArchive.AddFileEntry(Path.Combine(OutputDirectory, StringResolver.Decode(344066468)), StringResolver.Decode(344066430));

		foreach (var item in this.Items.Where(x => !(x is ConstantNameDescriptor)))
			secondaryArchive.AddFileEntry(Path.Combine(OutputDirectory, item.Path), item.Path);

		secondaryArchive.Close();
		this.SecondaryArchiveName = Path.GetFileName(this.SecondaryArchivePath);
	}

	/// <summary>
	/// Writes the legacy descriptor. The root carries the project attributes and offset, one child
	/// element named after the lowercased program enum carries the command context, then come one
	/// element per level and one per item.
	/// </summary>
	private void WriteModelInformationFile(CADServiceCommandsCADProgramEnum cadProgram, string programValue, string commandID, string externalID)
	{
		XDocument xmlDom = new XDocument(new XDeclaration(StringResolver.Decode(344066667), StringResolver.Decode(344066705), StringResolver.Decode(344066717)));
		XElement modelInformation = new XElement(StringResolver.Decode(344066699));
		xmlDom.Add(modelInformation);
		modelInformation.SetAttributeValue(StringResolver.Decode(344066737), this.ProjectName.Replace('\u001f', ' '));
		modelInformation.SetAttributeValue(StringResolver.Decode(344066727), this.ProjectKey);
		// For example, if the rotated Location is (2,0,1) and BaseOrigin is (10,0,5), the written
		// offset is (8,0,4).
		var relativeOffset = this.BaseOrigin - AngleMath.RotateAboutY(this.Angle).TransformPoint(this.Location);
		modelInformation.SetAttributeValue(StringResolver.Decode(344066734), relativeOffset.Format(StringResolver.Decode(344066777)));
		modelInformation.SetAttributeValue(StringResolver.Decode(344067058), this.Angle.ToString(StringResolver.Decode(344066756), CultureInfo.InvariantCulture));
		modelInformation.SetAttributeValue(StringResolver.Decode(344066805), StringResolver.Decode(344066789));

		// The same lowercased enum name serves as both the element name and the attribute that
		// holds programValue.
		XElement contextGroup = new XElement(cadProgram.ToString().ToLower());
		contextGroup.SetAttributeValue(StringResolver.Decode(344066329), commandID);
		contextGroup.SetAttributeValue(cadProgram.ToString().ToLower(), programValue);
		// A null, empty or whitespace externalID omits the attribute entirely.
		if (!string.IsNullOrWhiteSpace(externalID))
		{
			contextGroup.SetAttributeValue(StringResolver.Decode(344140107), externalID);
		}
		foreach (var element in this.ExtraElements)
		{
			contextGroup.Add(element);
		}
		contextGroup.SetAttributeValue(StringResolver.Decode(344066308), this.Location.Format(StringResolver.Decode(344066777)));
		modelInformation.Add(contextGroup);

		// A null Levels list just writes no level elements.
		if (this.Levels != null)
		{
			foreach (var level in this.Levels)
			{
				XElement storey = new XElement(StringResolver.Decode(344066343));
				modelInformation.Add(storey);
				storey.SetAttributeValue(StringResolver.Decode(344077602), level.Name.Replace('\x001F', ' '));
				storey.SetAttributeValue(StringResolver.Decode(344066387), level.Has3D.ToString());
				storey.SetAttributeValue(StringResolver.Decode(344066399), level.ExternalID);
				// For example, Elevation 12.5 with BaseOrigin.Y 2.5 is written as "10".
				storey.SetAttributeValue(StringResolver.Decode(344066382), (level.Elevation - this.BaseOrigin.Y).ToString(CultureInfo.InvariantCulture));
			}
		}

		// Every item is written here, linked or not, with coordinates taken relative to Location
		// by the item's own ToXml.
		foreach (var item in this.Items)
		{
			modelInformation.Add(item.ToXml(this.Location));
		}

		xmlDom.Save(Path.Combine(OutputDirectory, StringResolver.Decode(344066430)));
	}

	/// <summary>
	/// Same shape as the legacy descriptor, but the offset and angle are fixed values, a published
	/// flag is added, and no levels are written.
	/// </summary>
	private void WriteViewDescriptor(CADServiceCommandsCADProgramEnum cadProgram, string programValue, string commandID, string externalID)
	{
		XDocument xmlDom = new XDocument(new XDeclaration(StringResolver.Decode(344066667), StringResolver.Decode(344066705), StringResolver.Decode(344066717)));
		XElement contextualPayload = new XElement(StringResolver.Decode(344066699));
		xmlDom.Add(contextualPayload);
		contextualPayload.SetAttributeValue(StringResolver.Decode(344066737), this.ProjectName.Replace('\x001F', ' '));
		contextualPayload.SetAttributeValue(StringResolver.Decode(344066727), this.ProjectKey);
		contextualPayload.SetAttributeValue(StringResolver.Decode(344066734), Vector3D.Zero());
		contextualPayload.SetAttributeValue(StringResolver.Decode(344067058), StringResolver.Decode(344084849));
		contextualPayload.SetAttributeValue(StringResolver.Decode(344066805), StringResolver.Decode(344066789));
		// A bool passed to SetAttributeValue is converted by LINQ to XML as lowercase "true" or
		// "false".
		contextualPayload.SetAttributeValue(StringResolver.Decode(344140152), this.IsPublished);

		XElement contextGroup = new XElement(cadProgram.ToString().ToLower());
		contextGroup.SetAttributeValue(StringResolver.Decode(344066329), commandID);
		contextGroup.SetAttributeValue(cadProgram.ToString().ToLower(), programValue);
		if (!string.IsNullOrWhiteSpace(externalID))
		{
			contextGroup.SetAttributeValue(StringResolver.Decode(344140107), externalID);
		}
		foreach (var element in this.ExtraElements)
		{
			contextGroup.Add(element);
		}
		contextGroup.SetAttributeValue(StringResolver.Decode(344066308), this.Location.Format(StringResolver.Decode(344066777)));
		contextualPayload.Add(contextGroup);

		foreach (var item in this.Items)
		{
			contextualPayload.Add(item.ToXml(this.Location));
		}

		xmlDom.Save(Path.Combine(OutputDirectory, StringResolver.Decode(344066430)));
	}

	/// <summary>
	/// Gives the project key under a different attribute name, has no offset or angle, and lists
	/// only linked items and the main item through ToXmlTyped. It is saved under its own file name
	/// so it does not overwrite other descriptors.
	/// </summary>
	private void WriteBackgroundDescriptor(CADServiceCommandsCADProgramEnum cadProgram, string programValue, string commandID, string externalID)
	{
		XDocument xmlDom = new XDocument(new XDeclaration(StringResolver.Decode(344066667), StringResolver.Decode(344066705), StringResolver.Decode(344066717)));
		XElement contextualPayload = new XElement(StringResolver.Decode(344066699));
		xmlDom.Add(contextualPayload);
		contextualPayload.SetAttributeValue(StringResolver.Decode(344066737), this.ProjectName.Replace('\x001F', ' '));
		contextualPayload.SetAttributeValue(StringResolver.Decode(344066496), this.ProjectKey);
		contextualPayload.SetAttributeValue(StringResolver.Decode(344066805), StringResolver.Decode(344066789));

		XElement contextGroup = new XElement(cadProgram.ToString().ToLower());
		contextGroup.SetAttributeValue(StringResolver.Decode(344066329), commandID);
		contextGroup.SetAttributeValue(cadProgram.ToString().ToLower(), programValue);
		if (!string.IsNullOrWhiteSpace(externalID))
		{
			contextGroup.SetAttributeValue(StringResolver.Decode(344140107), externalID);
		}
		foreach (var element in this.ExtraElements)
		{
			contextGroup.Add(element);
		}
		contextGroup.SetAttributeValue(StringResolver.Decode(344066308), this.Location.Format(StringResolver.Decode(344066777)));
		contextualPayload.Add(contextGroup);

		foreach (var item in this.Items.Where(x => x.IsLinked || x.Path == StringResolver.Decode(344066586)))
		{
			contextualPayload.Add(item.ToXmlTyped(this.Location));
		}

		xmlDom.Save(Path.Combine(OutputDirectory, StringResolver.Decode(344066434)));
	}

	/// <summary>
	/// Builds the sheet descriptor. Its root holds the project key, offset and angle, plus a view
	/// element carrying ViewKey. After that come one entry per packed item with its file hash, then
	/// an optional levels block.
	/// </summary>
	private void WriteSheetDescriptor(CADServiceCommandsCADProgramEnum cadProgram, string programValue, string commandID, string externalID)
	{
		XDocument xmlDom = new XDocument(new XDeclaration(StringResolver.Decode(344066667), StringResolver.Decode(344066705), StringResolver.Decode(344066717)));
		XElement sheetPayload = new XElement(StringResolver.Decode(344066509));
		sheetPayload.SetAttributeValue(StringResolver.Decode(344066496), this.ProjectKey);
		var relativeOffset = this.BaseOrigin - AngleMath.RotateAboutY(this.Angle).TransformPoint(this.Location);
		sheetPayload.SetAttributeValue(StringResolver.Decode(344066734), relativeOffset.Format(StringResolver.Decode(344066777)));
		sheetPayload.SetAttributeValue(StringResolver.Decode(344067058), this.Angle.ToString(StringResolver.Decode(344066756), CultureInfo.InvariantCulture));
		xmlDom.Add(sheetPayload);

		XElement viewGroup = new XElement(StringResolver.Decode(344066558));
		viewGroup.SetAttributeValue(StringResolver.Decode(344067503), this.ProjectName.Replace('\x001F', ' '));
		viewGroup.SetAttributeValue(StringResolver.Decode(344066537), StringResolver.Decode(344066074));
		viewGroup.SetAttributeValue(StringResolver.Decode(344066805), StringResolver.Decode(344066789));
		viewGroup.SetAttributeValue(StringResolver.Decode(344066496), this.ViewKey);
		sheetPayload.Add(viewGroup);

		foreach (var item in this.Items.Where(x => !(x is ConstantNameDescriptor)))
		{
			// Reads each file fully into memory; a missing file throws here.
			var hash = ComputeFileHash(File.ReadAllBytes(Path.Combine(OutputDirectory, item.Path)));
			sheetPayload.Add(item.ToXmlWithValue(hash));
		}

		// A null or empty Levels list leaves out the container element altogether.
		if (this.Levels != null && this.Levels.Count > 0)
		{
			XElement levels = new XElement(StringResolver.Decode(344066050));
			foreach (var levelInfo in this.Levels)
			{
				XElement lev = new XElement(StringResolver.Decode(344066061));
				lev.SetAttributeValue(StringResolver.Decode(344077602), levelInfo.Name.Replace('\x001F', ' '));
				lev.SetAttributeValue(StringResolver.Decode(344066496), levelInfo.ExternalID);
				lev.SetAttributeValue(StringResolver.Decode(344066382), (levelInfo.Elevation - this.BaseOrigin.Y).ToString(CultureInfo.InvariantCulture));
				levels.Add(lev);
			}
			sheetPayload.Add(levels);
		}

		xmlDom.Save(Path.Combine(OutputDirectory, StringResolver.Decode(344066468)));
	}

	/// <summary>
	/// Takes the Base64 MD5 of the bytes, prefixes a constant string, and passes that combined text
	/// to the URL-safe hash.
	/// </summary>
	private static string ComputeFileHash(byte[] data)
	{
		var prefix = StringResolver.Decode(344066105);
		return HashUtility.ComputeUrlSafeHash(prefix + HashUtility.ComputeMd5Base64(data));
	}

	/*dispose*/
	public void Dispose()
	{
		ReleaseResources(true);
		GC.SuppressFinalize(this);
	}

	/// <summary>
	/// Deletes the working directory recursively, which also removes the view and background
	/// archives created inside it, then deletes TempArchivePath, which the legacy layout places
	/// outside. Any exception is swallowed and _disposed is still set, so a failed deletion is
	/// never retried.
	/// </summary>
	protected void ReleaseResources(bool disposing)
	{
		if (_disposed) { return; }

		try
		{
			if ((Directory.Exists(OutputDirectory)))
				Directory.Delete(OutputDirectory, true);

			if (TempArchivePath != null && File.Exists(TempArchivePath))
				File.Delete(TempArchivePath);
		}
		catch (Exception)
		{
		}

		_disposed = true;
	}
}
