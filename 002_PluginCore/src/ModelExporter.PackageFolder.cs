using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Autodesk.Revit.DB;
using PluginCore.RPC;
using PluginCore.Upload.Models;

public sealed partial class ModelExporter
{
	internal sealed partial class PackageFolder : IDisposable
	{
		private string path;
		public string ProjectName;
		public string ProjectNumber;
		public Vector3D Origin;
		public double Angle;
		public Vector3D BasePoint;
		public List<LevelInfo> LevelInfos;
		public string ArchivePath;
		public bool IncludeAll;
		public string SecondArchivePath;
		public string SourceName;
		public string OutputSuffix;
		public string OutputFormat;
		public string ArchiveFileName;
		public DrawingInfo DrawingInfo;
		public List<FileNode> Items = new List<FileNode>();
		public List<XElement> ExtraElements = new List<XElement>();

		/// <summary>
		/// A unique temp file name is reserved and deleted, so that a folder of this package's own
		/// can be made at that path; Dispose deletes it again.
		/// </summary>
		public PackageFolder()
		{
			string folder = AppPaths.CreateTempFile();
			File.Delete(folder);
			if (File.Exists(folder))
			{
				throw new Exception(StringTable.GetString(-417505866));
			}
			if (Directory.Exists(folder))
			{
				throw new Exception(StringTable.GetString(-417505814));
			}
			Directory.CreateDirectory(folder);
			path = folder;
		}

		public string GetPath()
		{
			return path;
		}

		/// <summary>
		/// Builds the manifest for the single-archive path and saves it into the working folder,
		/// where Export then picks it up for the zip.
		/// </summary>
		private void WriteManifest(string viewName)
		{
			XDocument document = new XDocument(new XDeclaration(StringResolver.Decode(344066667), StringResolver.Decode(344066705), StringResolver.Decode(344066717)));
			XElement root = new XElement(StringResolver.Decode(344066699));
			document.Add(root);
			// The '\x1F' unit-separator character is swapped for a space wherever a name is
			// written, so it never reaches an XML attribute.
			root.SetAttributeValue(StringResolver.Decode(344066737), ProjectName.Replace('\x1F', ' '));
			root.SetAttributeValue(StringResolver.Decode(344066727), ProjectNumber);
			// The written origin is Origin minus the base point after it passes through the
			// angle-derived transform, so the base point offset is removed before writing.
			Vector3D origin = Origin - AngleMath.RotateAboutY(Angle).TransformPoint(BasePoint);
			root.SetAttributeValue(StringResolver.Decode(344066734), origin.Format(StringResolver.Decode(344066777)));
			// Invariant culture keeps the decimal separator a dot whatever the user's locale is.
			root.SetAttributeValue(StringResolver.Decode(344067058), Angle.ToString(StringResolver.Decode(344066756), CultureInfo.InvariantCulture));
			root.SetAttributeValue(StringResolver.Decode(344066805), StringResolver.Decode(344066789));
			XElement view = new XElement(StringResolver.Decode(344066797));
			view.SetAttributeValue(StringResolver.Decode(344066329), StringResolver.Decode(344073041));
			view.SetAttributeValue(StringResolver.Decode(344066797), viewName);
			// Extra elements are attached as children of the view element, not of the root.
			foreach (XElement element in ExtraElements)
			{
				view.Add(element);
			}
			view.SetAttributeValue(StringResolver.Decode(344066308), BasePoint.Format(StringResolver.Decode(344066777)));
			root.Add(view);
			// LevelInfos may be null here, in which case no level elements are written.
			if (LevelInfos != null)
			{
				foreach (LevelInfo level in LevelInfos)
				{
					XElement levelElement = new XElement(StringResolver.Decode(344066343));
					root.Add(levelElement);
					levelElement.SetAttributeValue(StringResolver.Decode(344077602), level.Name.Replace('\x1F', ' '));
					levelElement.SetAttributeValue(StringResolver.Decode(344066387), level.Has3D.ToString());
					levelElement.SetAttributeValue(StringResolver.Decode(344066399), level.ExternalID);
					// Elevations are written relative to Origin.Y, so with Origin.Y = 10 a level
					// at 25 is written as 15.
					levelElement.SetAttributeValue(StringResolver.Decode(344066382), (level.Elevation - Origin.Y).ToString(CultureInfo.InvariantCulture));
				}
			}
			foreach (FileNode item in Items)
			{
				root.Add(item.ToXml(BasePoint));
			}
			document.Save(Path.Combine(GetPath(), StringResolver.Decode(344066430)));
		}

		/// <summary>
		/// With IncludeAll set, the program-specific two-archive path runs instead and the
		/// single-manifest path is skipped.
		/// </summary>
		internal void Export(string viewName)
		{
			if (IncludeAll)
			{
				ExportForProgram(CADServiceCommandsCADProgramEnum.Revit, viewName, StringResolver.Decode(344073041));
				return;
			}
			ErrorLogger.GetInstance().Log(StringResolver.Decode(344066451), null, false, true);
			WriteManifest(viewName);
			ArchivePath = AppPaths.CreateTempFile();
			// Any archive left from an earlier run is removed before the new one is written at the
			// same path.
			File.Delete(ArchivePath);
			PackageZipWriter zip = new PackageZipWriter(ArchivePath, true);
			// Only items whose IsLinked is false go into this archive, and the manifest is added
			// last.
			foreach (FileNode item in Items.Where(x => !x.IsLinked))
			{
				zip.AddFileEntry(Path.Combine(GetPath(), item.Path), item.Path);
			}
			zip.AddFileEntry(Path.Combine(GetPath(), StringResolver.Decode(344066430)), StringResolver.Decode(344066430));
			zip.Close();
		}

		/// <summary>
		/// Writes two archives: the first holds the main item and the program manifest, and the
		/// second holds the sheet index and every item that is not an ConstantNameDescriptor.
		/// </summary>
		private void ExportForProgram(CADServiceCommandsCADProgramEnum program, string viewName, string viewType)
		{
			WriteProgramManifest(program, viewName, viewType);
			// A random file name keeps separate exports in the same folder from overwriting each
			// other.
			ArchivePath = Path.ChangeExtension(Path.Combine(GetPath(), Path.GetRandomFileName()), StringResolver.Decode(344066699));
			PackageZipWriter zip = new PackageZipWriter(ArchivePath, true);
			// Find returns null when no item has this path, and the next line would then throw.
			FileNode mainItem = Items.Find(x => x.Path == StringResolver.Decode(344066586));
			zip.AddFileEntry(Path.Combine(GetPath(), mainItem.Path), mainItem.Path);
			// The program manifest is saved under one name but stored in the zip under the entry
			// name used by the single-archive path.
			zip.AddFileEntry(Path.Combine(GetPath(), StringResolver.Decode(344066434)), StringResolver.Decode(344066430));
			zip.Close();
			// The sheet index has to be written after the items exist on disk, because it reads
			// and hashes every item file.
			WriteSheetIndex(program, viewName, viewType);
			SecondArchivePath = Path.ChangeExtension(Path.Combine(GetPath(), Path.GetRandomFileName()), StringResolver.Decode(344066491));
			PackageZipWriter secondZip = new PackageZipWriter(SecondArchivePath, true);
			secondZip.AddFileEntry(Path.Combine(GetPath(), StringResolver.Decode(344066468)), StringResolver.Decode(344066430));
			foreach (FileNode item in Items.Where(x => !(x is ConstantNameDescriptor)))
			{
				secondZip.AddFileEntry(Path.Combine(GetPath(), item.Path), item.Path);
			}
			secondZip.Close();
			// Only the second archive's name is kept in ArchiveFileName.
			ArchiveFileName = Path.GetFileName(SecondArchivePath);
		}

		private void WriteProgramManifest(CADServiceCommandsCADProgramEnum program, string viewName, string viewType)
		{
			XDocument document = new XDocument(new XDeclaration(StringResolver.Decode(344066667), StringResolver.Decode(344066705), StringResolver.Decode(344066717)));
			XElement root = new XElement(StringResolver.Decode(344066699));
			document.Add(root);
			root.SetAttributeValue(StringResolver.Decode(344066737), ProjectName.Replace('\x1F', ' '));
			root.SetAttributeValue(StringResolver.Decode(344066805), StringResolver.Decode(344066789));
			root.SetAttributeValue(StringResolver.Decode(344066727), ProjectNumber);
			XElement programElement = new XElement(program.ToString().ToLower());
			programElement.SetAttributeValue(StringResolver.Decode(344066329), viewType);
			programElement.SetAttributeValue(program.ToString().ToLower(), viewName);
			programElement.SetAttributeValue(StringResolver.Decode(344066496), OutputSuffix);
			foreach (XElement element in ExtraElements)
			{
				programElement.Add(element);
			}
			programElement.SetAttributeValue(StringResolver.Decode(344066308), BasePoint.Format(StringResolver.Decode(344066777)));
			root.Add(programElement);
			// Writes file items plus the one item with the main path.
			foreach (FileNode item in Items.Where(x => x.IsLinked || x.Path == StringResolver.Decode(344066586)))
			{
				root.Add(item.ToXmlTyped(BasePoint));
			}
			document.Save(Path.Combine(GetPath(), StringResolver.Decode(344066434)));
		}

		/// <summary>
		/// Builds the index for the second archive: origin and angle on the root, project details
		/// in a child element, one hashed entry per item, and the levels grouped under a single
		/// element.
		/// </summary>
		private void WriteSheetIndex(CADServiceCommandsCADProgramEnum program, string viewName, string viewType)
		{
			XDocument document = new XDocument(new XDeclaration(StringResolver.Decode(344066667), StringResolver.Decode(344066705), StringResolver.Decode(344066717)));
			XElement root = new XElement(StringResolver.Decode(344066509));
			root.SetAttributeValue(StringResolver.Decode(344066496), ProjectNumber);
			Vector3D origin = Origin - AngleMath.RotateAboutY(Angle).TransformPoint(BasePoint);
			root.SetAttributeValue(StringResolver.Decode(344066734), origin.Format(StringResolver.Decode(344066777)));
			root.SetAttributeValue(StringResolver.Decode(344067058), Angle.ToString(StringResolver.Decode(344066756), CultureInfo.InvariantCulture));
			document.Add(root);
			XElement info = new XElement(StringResolver.Decode(344066558));
			info.SetAttributeValue(StringResolver.Decode(344067503), ProjectName.Replace('\x1F', ' '));
			info.SetAttributeValue(StringResolver.Decode(344066537), StringResolver.Decode(344066074));
			info.SetAttributeValue(StringResolver.Decode(344066496), OutputSuffix);
			info.SetAttributeValue(StringResolver.Decode(344066805), StringResolver.Decode(344066789));
			root.Add(info);
			foreach (FileNode item in Items.Where(x => !(x is ConstantNameDescriptor)))
			{
				string hash = ComputeHash(File.ReadAllBytes(Path.Combine(GetPath(), item.Path)));
				root.Add(item.ToXmlWithValue(hash));
			}
			// The levels element is left out entirely when the list is null or empty.
			if (LevelInfos != null && LevelInfos.Count > 0)
			{
				XElement levels = new XElement(StringResolver.Decode(344066050));
				foreach (LevelInfo level in LevelInfos)
				{
					XElement levelElement = new XElement(StringResolver.Decode(344066061));
					levelElement.SetAttributeValue(StringResolver.Decode(344077602), level.Name.Replace('\x1F', ' '));
					levelElement.SetAttributeValue(StringResolver.Decode(344066496), level.ExternalID);
					levelElement.SetAttributeValue(StringResolver.Decode(344066382), (level.Elevation - Origin.Y).ToString(CultureInfo.InvariantCulture));
					levels.Add(levelElement);
				}
				root.Add(levels);
			}
			document.Save(Path.Combine(GetPath(), StringResolver.Decode(344066468)));
		}

		/// <summary>
		/// The MD5 of the data is Base64-encoded, prefixed with a fixed string, and hashed again
		/// into a URL-safe form.
		/// </summary>
		private static string ComputeHash(byte[] data)
		{
			return HashUtility.ComputeUrlSafeHash(StringResolver.Decode(344066105) + HashUtility.ComputeMd5Base64(data));
		}

		/// <summary>
		/// Cleanup is best-effort: any failure is swallowed, and if deleting the folder throws, the
		/// archive file is left on disk.
		/// </summary>
		public void Dispose()
		{
			try
			{
				Directory.Delete(GetPath(), true);
				if (ArchivePath != null && File.Exists(ArchivePath))
				{
					File.Delete(ArchivePath);
				}
			}
			catch (Exception)
			{
			}
		}
	}
}
