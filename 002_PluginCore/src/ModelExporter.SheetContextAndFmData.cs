/*
 * Nested helper types ModelExporter uses for sheet and view export and for FM metadata.
 * SheetExportContext.Run caches the elements' files, writes the file attachments into the zip
 * named by OutputName, then builds a DiagramShape and passes it with the elements and page links
 * to ShapeFactory.CreateDocument. Sheets use the bounds' UV box with a perspective fit; other
 * views shift every element and use an orthogonal shape with a zoom. The remaining classes only
 * hold data.
 */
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
	private sealed class ModelFilter
	{
		public Dictionary<string, byte[]> Entries;

		public Func<FileAttachment, bool> EntryFilter;

		/// <summary>
		/// Matches by file name only, so attachments sharing a name count as one entry.
		/// </summary>
		internal bool HasEntry(FileAttachment attachment)
		{
			return Entries.ContainsKey(attachment.FileName);
		}
	}

	private sealed class SheetExportContext
	{
		public List<SheetElement> Elements;

		public string OutputName;

		public ViewSheet Sheet;

		public BoundsElementWriter ViewBounds;

		public List<DrawingLoader.PageLink> SheetRefs;

		public BoxUpload.UploadSession GenerationSettings;

		public BoxUpload.UploadSession.ChangeRecord KeyRange;

		internal void Run(string path)
		{
			TempFileCache cache = new TempFileCache();
			// Runs before UpdateZipEntries, which reads the cache's CachedFiles.
			cache.PrepareExport(Elements);
			List<FileAttachment> attachments = Elements.Where(x => x is FileAttachment).Cast<FileAttachment>().ToList();
			ModelExporter.UpdateZipEntries(OutputName, cache.CachedFiles, attachments);
			if (Sheet != null)
			{
				MeshFaceEntry bounds = (MeshFaceEntry)(object)ViewBounds;
				DiagramShape sheetShape = new DiagramShape();
				sheetShape.SetLine(new Bounds2D { Min = new Double2(bounds.UvBounds.Min.U, bounds.UvBounds.Min.V), Max = new Double2(bounds.UvBounds.Max.U, bounds.UvBounds.Max.V) });
				sheetShape.SetStroke(FitType.Perspective);
				sheetShape.SetFlag(DetailLevel.Model);
				sheetShape.SetEnabled(true);
				sheetShape.SetTitle(AppPaths.GetUserTempRoot());
				ShapeFactory.CreateDocument(Elements, SheetRefs, path, sheetShape);
				// Returning here skips the element offsets and zoom used for views.
				return;
			}
			Vector3D center = ConversionExtensions.ToVector3D(ViewBounds.Normal());
			// Example: a corner of (10, 20) and a UV minimum of (4, 8) at Scale 2 give every
			// element (-10, -20) + (2, 4) = (-8, -16).
			Double2 offset = center.XY;
			// The minimum point is divided by Scale, the same value later used as the zoom.
			Double2 min = new Double2(ViewBounds.GetUvBounds().Min.U, ViewBounds.GetUvBounds().Min.V) / ViewBounds.Scale;
			foreach (SheetElement element in Elements)
			{
				// Every element gets the same offset of minus the view's world corner (Normal(), the min
				// corner DrawingViewHelper passes and ApplyScale scales) plus the scaled minimum.
				element.SetPoint(-offset + min);
			}
			int zoom;
			// For unscaled views ViewBounds is unscaled (ApplyScale) and the zoom is forced to 1.
			if (GenerationSettings.Generation.HasFlag(ModelGeneration.UnScaledViews))
			{
				ViewBounds.ApplyScale();
				zoom = 1;
			}
			else
			{
				zoom = ViewBounds.Scale;
			}
			DiagramShape viewShape = new DiagramShape();
			// Unlike the sheet shape, this one gets a zero-size line, an orthogonal fit and the
			// zoom.
			viewShape.SetLine(new Bounds2D(Double2.Zero(), Double2.Zero()));
			viewShape.SetStroke(FitType.Orthogonal);
			viewShape.SetFlag(DetailLevel.Model);
			viewShape.SetEnabled(true);
			viewShape.SetZoom(zoom);
			viewShape.SetTitle(AppPaths.GetUserTempRoot());
			ShapeFactory.CreateDocument(Elements, SheetRefs, path, viewShape);
		}

		internal bool MatchesKey(PririLorFile file)
		{
			// Compares against the single ExternalId of KeyRange, which must be set first.
			return file.ExternalID == KeyRange.ExternalId;
		}
	}

	public class FmMetaData
	{
		public bool SubmitChanges;

		public bool UpdateAreas;

		public bool ManualFmImport;

		public int BuildingBaseId;

		/// <summary>
		/// Both lists start empty, not null, so callers can add to them directly.
		/// </summary>
		public List<RevitFmRoomMapping> RoomMappings = new List<RevitFmRoomMapping>();

		public List<RoomLevelMapping> RoomLevelMappings = new List<RoomLevelMapping>();
	}

	public class RevitFmRoomMapping
	{
		public string CalbedexFmMatchName;

		public string RevitParameterName;
	}

	public class RoomLevelMapping
	{
		public string RoomUniqueId;

		public string LevelUniqueId;
	}
}
