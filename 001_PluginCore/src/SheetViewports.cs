/*
 * Maps the viewports on a Revit sheet into model space and exports the sheet to DWFX together with
 * that mapping. GetViewportPlacements converts each plan-like viewport's sheet rectangle to metres
 * and builds a scaled, rotated frame that turns sheet coordinates into model coordinates.
 * ExportSheetDwfx exports the sheet and measures its title blocks. It then picks one placement as
 * the reference frame and returns everything in a SheetExportResult. GetViewportInfos separately
 * lists eligible viewports, optionally ordered plan-like first and then by size. Lengths read from
 * Revit are in feet and are converted to metres before they are stored.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Autodesk.Revit.DB;

public sealed class SheetViewports
{
	/// <summary>
	/// Holds a viewport's sheet rectangle in metres and an affine frame in which sheet point (u, v)
	/// maps to Origin + u*RightDirection + v*UpDirection. The vector components are stored
	/// reordered as (Y, Z, X).
	/// </summary>
	public sealed class ViewportPlacement
	{
		public Viewport Viewport;

		public View View;

		public bool IsSelected;

		public UV MinPoint;

		public UV MaxPoint;

		public XYZ Origin;

		public XYZ RightDirection;

		public XYZ UpDirection;

		/// <summary>
		/// Sheet area in square metres of the inset rectangle; ExportSheetDwfx uses it to fall back
		/// to the largest viewport.
		/// </summary>
		public double Area()
		{
			double width = MaxPoint.U - MinPoint.U;
			return width * (MaxPoint.V - MinPoint.V);
		}

		public XElement ToXElement(byte[] imageBytes, Vector3 sheetInsertionPoint)
		{
			XElement xElement = new XElement(ResourceStrings.Get(446016339));
			xElement.SetAttributeValue(ResourceStrings.Get(446016356), UnitConversion.FormatUV(MinPoint));
			xElement.SetAttributeValue(ResourceStrings.Get(446016362), UnitConversion.FormatUV(MaxPoint));
			xElement.SetAttributeValue(ResourceStrings.Get(445987830), TextHelper.Sanitize(View.Name, ResourceStrings.Get(445983091)));
			xElement.SetAttributeValue(ResourceStrings.Get(445974292), View.UniqueId);
			// The origin is shifted by the sheet's insertion point, so the same placement can be
			// written for sheets positioned elsewhere.
			xElement.SetAttributeValue(ResourceStrings.Get(445973626), UnitConversion.FormatXYZ(Origin + LocationHelper.ToXYZ(sheetInsertionPoint)));
			xElement.SetAttributeValue(ResourceStrings.Get(446016368), UnitConversion.FormatXYZ(RightDirection));
			xElement.SetAttributeValue(ResourceStrings.Get(446016261), UnitConversion.FormatXYZ(UpDirection));
			// The selection attribute is written only when true, so its absence means the viewport
			// is not selected.
			if (IsSelected)
			{
				xElement.SetAttributeValue(ResourceStrings.Get(446016266), IsSelected);
			}
			return xElement;
		}
	}

	public sealed class ViewportInfo
	{
		public Viewport Viewport;

		public View View;

		public int ElementId;

		public bool IsPlan;

		public double Area;
	}

	/// <summary>
	/// Treats upward-facing views tied to a level, elevations, sections and detail views as
	/// plan-like; any other view type returns false.
	/// </summary>
	internal static bool IsPlanView(View view)
	{
		if (view.ViewDirection.Z > 0.99 && view.GenLevel != null)
		{
			return true;
		}
		if (view.ViewType == ViewType.Elevation)
		{
			return true;
		}
		if (view.ViewType != ViewType.Section)
		{
			return view.ViewType == ViewType.Detail;
		}
		return true;
	}

	public static List<ViewportInfo> GetViewportInfos(ViewSheet viewSheet, bool sortByAreaDescending)
	{
		List<ViewportInfo> list = new List<ViewportInfo>();
		ElementId[] array = viewSheet.GetAllViewports().ToArray();
		for (int i = 0; i < array.Length; i++)
		{
			ElementId current = array[i];
			Viewport viewport = viewSheet.Document.GetElement(current) as Viewport;
			if (viewport == null)
			{
				continue;
			}
			View viewById = viewSheet.Document.GetElement(viewport.ViewId) as View;
			// The runtime type must not be exactly View or ViewSchedule; subclasses of View other
			// than ViewSchedule pass.
			if (viewById != null && viewById.GetType() != typeof(View) && viewById.GetType() != typeof(ViewSchedule))
			{
				bool isPlan = IsPlanView(viewById);
				// Area stays -1 unless the sort below runs.
				list.Add(new ViewportInfo
				{
					Viewport = viewport,
					ElementId = viewport.Id.IntegerValue,
					IsPlan = isPlan,
					Area = -1.0,
					View = viewById
				});
			}
		}
		if (list.Count > 1 & sortByAreaDescending)
		{
			foreach (ViewportInfo item in list)
			{
				Outline boxOutline = item.Viewport.GetBoxOutline();
				XYZ diagonal = boxOutline.MaximumPoint - boxOutline.MinimumPoint;
				// This is the squared diagonal of the box outline, not width times height; it only
				// serves as a size key for ordering.
				item.Area = diagonal.X * diagonal.X + diagonal.Y * diagonal.Y;
			}
			// Plan-like viewports sort first, then larger ones. Area is compared only when IsPlan
			// matches; ties are not stable.
			list.Sort((ViewportInfo a, ViewportInfo b) => (a.IsPlan != b.IsPlan) ? b.IsPlan.CompareTo(a.IsPlan) : b.Area.CompareTo(a.Area));
		}
		return list;
	}

	/// <summary>
	/// Only plan-like viewports get a placement. When any exist and activeItemBounds is given, the
	/// caller's box is overwritten with the sheet outline in metres.
	/// </summary>
	public static List<ViewportPlacement> GetViewportPlacements(ViewSheet viewSheet, BoundingBoxUV activeItemBounds)
	{
		List<ViewportPlacement> list = new List<ViewportPlacement>();
		bool hasPlacements = false;
		foreach (ElementId viewportId in viewSheet.GetAllViewports())
		{
			Viewport viewport = viewSheet.Document.GetElement(viewportId) as Viewport;
			if (viewport == null)
			{
				continue;
			}
			View view = viewSheet.Document.GetElement(viewport.ViewId) as View;
			if (view == null)
			{
				continue;
			}
			if (IsPlanView(view))
			{
				Outline outline = viewport.GetBoxOutline();
				// Feet become metres (0.3048), and each side is pulled 0.003048 m (0.01 ft)
				// inward, so the rectangle shrinks by about 6 mm per axis.
				UV minPoint = new UV(outline.MinimumPoint.X * 0.3048 + 0.003048, outline.MinimumPoint.Y * 0.3048 + 0.003048);
				UV maxPoint = new UV(outline.MaximumPoint.X * 0.3048 - 0.003048, outline.MaximumPoint.Y * 0.3048 - 0.003048);
				BoundingBoxUV viewBounds = UnitConversion.ConvertBoundingBoxUVToMetres(view.Outline);
				// Multiplying by the view scale turns the view outline from paper size into model
				// size.
				viewBounds.Min *= view.Scale;
				viewBounds.Max *= view.Scale;
				XYZ origin = UnitConversion.ConvertFeetToMetres(view.Origin);
				XYZ rightDirection = view.RightDirection;
				XYZ upDirection = view.UpDirection;
				ViewportRotation rotation = viewport.Rotation;
				// With a quarter-turn rotation the view's V axis runs along the sheet's U axis, so
				// the model extent matching the sheet width is the V span.
				double extent;
				if (rotation == ViewportRotation.None)
				{
					extent = viewBounds.Max.U - viewBounds.Min.U;
				}
				else
				{
					extent = viewBounds.Max.V - viewBounds.Min.V;
				}
				// Model metres per sheet metre. Example: a 20 m extent shown in a 0.2 m wide
				// viewport gives 100.
				double scale = extent / (maxPoint.U - minPoint.U);
				// corner becomes the model point that appears at the viewport's lower-left sheet
				// corner; each rotation case picks that corner and turns the axes to match.
				XYZ corner = origin;
				switch (rotation)
				{
				case ViewportRotation.Clockwise:
					corner += rightDirection * viewBounds.Max.U + upDirection * viewBounds.Min.V;
					rightDirection = upDirection;
					upDirection = -view.RightDirection;
					break;
				case ViewportRotation.Counterclockwise:
					corner += rightDirection * viewBounds.Min.U + upDirection * viewBounds.Max.V;
					rightDirection = -upDirection;
					upDirection = view.RightDirection;
					break;
				case ViewportRotation.None:
					corner += rightDirection * viewBounds.Min.U + upDirection * viewBounds.Min.V;
					break;
				}
				rightDirection *= scale;
				upDirection *= scale;
				// Chosen so that sheet point minPoint maps to corner. Any other sheet point then
				// follows through the scaled axes.
				origin = corner - minPoint.U * rightDirection - minPoint.V * upDirection;
				// Height is the bottom clip plane offset plus the level's elevation when an offset
				// exists, otherwise the level elevation alone; views without a level keep the
				// computed Z.
				double? elevation = RevitElementHelper.GetPlanViewPlaneOffset(view, PlanViewPlane.BottomClipPlane);
				if (view != null && view.GenLevel != null)
				{
					if (elevation.HasValue)
					{
						elevation = UnitConversion.ConvertFeetToMetres(elevation.Value) + UnitConversion.ConvertFeetToMetres(view.GenLevel.ProjectElevation);
					}
					origin = new XYZ(origin.X, origin.Y, elevation ?? UnitConversion.ConvertFeetToMetres(view.GenLevel.ProjectElevation));
				}
				ViewportPlacement placement = new ViewportPlacement();
				// Components are reordered (Y, Z, X) for the output coordinate convention; all
				// three vectors get the same reordering.
				placement.Origin = new XYZ(origin.Y, origin.Z, origin.X);
				placement.RightDirection = new XYZ(rightDirection.Y, rightDirection.Z, rightDirection.X);
				placement.UpDirection = new XYZ(upDirection.Y, upDirection.Z, upDirection.X);
				placement.MinPoint = minPoint;
				placement.MaxPoint = maxPoint;
				placement.View = view;
				placement.Viewport = viewport;
				list.Add(placement);
				hasPlacements = true;
			}
		}
		if (hasPlacements && activeItemBounds != null)
		{
			BoundingBoxUV sheetBounds = UnitConversion.ConvertBoundingBoxUVToMetres(viewSheet.Outline);
			activeItemBounds.Min = sheetBounds.Min;
			activeItemBounds.Max = sheetBounds.Max;
		}
		return list;
	}

	public static SheetExportResult ExportSheetDwfx(Document document, string exportFolder, string fileName, ViewSheet viewSheet, byte[] sheetImageBytes, int? selectedViewportId, string projectName, out Level primaryLevel, bool includeLevelZValue)
	{
		// Sizes are tracked in Revit internal feet and converted to metres only for ContentBounds.
		double titleBlockWidth = 0.0;
		double titleBlockHeight = 0.0;
		// Bounds start inverted at float extremes so the first title block sets them. With no
		// title blocks, the size below is negative and width and height stay 0.
		BoundingBoxUV titleBlockBounds = new BoundingBoxUV(3.4028234663852886E+38, 3.4028234663852886E+38, -3.4028234663852886E+38, -3.4028234663852886E+38);
		primaryLevel = null;
		List<ViewportPlacement> list = GetViewportPlacements(viewSheet, null);
		BoundingBoxUV sheetBounds = UnitConversion.ConvertBoundingBoxUVToMetres(viewSheet.Outline);
		UV sheetSize = sheetBounds.Max - sheetBounds.Min;
		FilteredElementCollector titleBlocks = new FilteredElementCollector(document, viewSheet.Id).OfCategory(BuiltInCategory.OST_TitleBlocks).OfClass(typeof(FamilyInstance));
		foreach (Element item in titleBlocks)
		{
			FamilyInstance titleBlock = (FamilyInstance)item;
			// A title block lacking these values or a bounding box is skipped without stopping the
			// export.
			try
			{
				Parameter widthParameter = titleBlock.get_Parameter(BuiltInParameter.SHEET_WIDTH);
				Parameter heightParameter = titleBlock.get_Parameter(BuiltInParameter.SHEET_HEIGHT);
				if (widthParameter != null)
				{
					titleBlockWidth = Math.Max(titleBlockWidth, widthParameter.AsDouble());
				}
				if (heightParameter != null)
				{
					titleBlockHeight = Math.Max(titleBlockHeight, heightParameter.AsDouble());
				}
			}
			catch (Exception)
			{
			}
			try
			{
				BoundingBoxXYZ boundingBox = titleBlock.get_BoundingBox(viewSheet);
				titleBlockBounds.Min = new UV(Math.Min(titleBlockBounds.Min.U, boundingBox.Min.X), Math.Min(titleBlockBounds.Min.V, boundingBox.Min.Y));
				titleBlockBounds.Max = new UV(Math.Max(titleBlockBounds.Max.U, boundingBox.Max.X), Math.Max(titleBlockBounds.Max.V, boundingBox.Max.Y));
			}
			catch (Exception)
			{
			}
		}
		UV titleBlockSize = titleBlockBounds.Max - titleBlockBounds.Min;
		titleBlockWidth = Math.Max(titleBlockWidth, titleBlockSize.U);
		titleBlockHeight = Math.Max(titleBlockHeight, titleBlockSize.V);
		// Bounds are anchored at the minimum corner and grown to the larger of the parameter size
		// and the measured size.
		titleBlockBounds.Max = titleBlockBounds.Min + new UV(titleBlockWidth, titleBlockHeight);
		DWFXExportOptions options = new DWFXExportOptions();
		options.CropBoxVisible = false;
		options.ExportingAreas = true;
		options.ExportObjectData = false;
		options.ImageFormat = DWFImageFormat.Lossless;
		options.StopOnError = false;
		// Portrait is chosen only when the sheet is narrower than it is tall.
		options.PortraitLayout = sheetSize.U < sheetSize.V;
		options.PaperFormat = ExportPaperFormat.Default;
		ViewSet viewSet = new ViewSet();
		viewSet.Insert(viewSheet);
		document.Export(exportFolder, fileName, viewSet, options);
		// Default frame used when nothing is selected or no placement is found.
		XYZ origin = XYZ.Zero;
		XYZ xAxis = new XYZ(1.0, 0.0, 0.0);
		XYZ zAxis = new XYZ(0.0, 0.0, -1.0);
		double? elevation = null;
		double largestArea = 0.0;
		ViewportPlacement selected = null;
		// A null or zero id skips selection entirely. Otherwise the loop stops at an exact id
		// match, and until then it remembers the largest placement seen, which is the result if no
		// id matches.
		if (selectedViewportId.HasValue && selectedViewportId != 0)
		{
			foreach (ViewportPlacement placement in list)
			{
				if (selectedViewportId.HasValue && placement.Viewport.Id.IntegerValue == selectedViewportId)
				{
					selected = placement;
					break;
				}
				if (placement.Area() > largestArea)
				{
					selected = placement;
					largestArea = placement.Area();
				}
			}
			if (selected != null)
			{
				origin = selected.Origin;
				xAxis = selected.RightDirection;
				zAxis = selected.UpDirection;
				double? levelElevation;
				if (!(selected.View.GenLevel != null & includeLevelZValue))
				{
					levelElevation = null;
				}
				else
				{
					levelElevation = UnitConversion.ConvertFeetToMetres(selected.View.GenLevel.ProjectElevation);
				}
				elevation = levelElevation;
				// The level and its Z value are reported only when includeLevelZValue is set.
				primaryLevel = (includeLevelZValue ? selected.View.GenLevel : null);
				selected.IsSelected = true;
			}
		}
		// Sheet number and name are sanitized with the same replacement string used for view
		// names.
		return new SheetExportResult(fileName, viewSheet.UniqueId, sheetBounds, origin, xAxis, zAxis, elevation, sheetImageBytes, TextHelper.Sanitize(viewSheet.SheetNumber, ResourceStrings.Get(445983091)))
		{
			Placements = list,
			IsSheet = true,
			SheetName = TextHelper.Sanitize(viewSheet.Name, ResourceStrings.Get(445983091)),
			SourceKey = projectName,
			ContentBounds = UnitConversion.ConvertBoundingBoxUVToMetres(titleBlockBounds)
		};
	}
}
