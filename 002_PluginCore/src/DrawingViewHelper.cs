/*
 * Works out elevations and placement data for Revit views, and exports a single view to DWG, DWFX
 * or DWF. GetViewElevation returns a view's level elevation, raised by a fixed offset per plan
 * type when asked. A view without a level gets its origin height instead. ExportViewToDwg fixes a
 * set of DWG options and hands off to ExportViewWithOptions. That method computes the view's
 * extent and origin, writes the file through the document, and returns a BoundsElementWriter
 * describing the exported drawing.
 */
using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;

public sealed class DrawingViewHelper
{
	public static double GetViewElevation(View view, bool addCutHeight)
	{
		double elevation = UnitConversion.FeetToMeters(view.Origin.Z);
		// Views tied to a level report the level's elevation, so the origin height above is used
		// only for views without one.
		if (view.GenLevel != null)
		{
			double levelElevation = UnitConversion.FeetToMeters(view.GenLevel.ProjectElevation);
			if (addCutHeight)
			{
				// Example: a floor plan whose level converts to 3.0 returns 4.5 when addCutHeight
				// is set, while view types other than these three get no offset.
				if (view.ViewType == ViewType.FloorPlan)
				{
					levelElevation += 1.5;
				}
				else if (view.ViewType == ViewType.CeilingPlan)
				{
					levelElevation += 1.5;
				}
				else if (view.ViewType == ViewType.EngineeringPlan)
				{
					levelElevation += 1.7;
				}
			}
			return levelElevation;
		}
		return elevation;
	}

	public static BoundsElementWriter ExportViewToDwg(Document document, string folder, string fileName, View view, byte[] imageData)
	{
		DWGExportOptions expOptions = new DWGExportOptions
		{
			Colors = ExportColorMode.IndexColors,
			ExportingAreas = true,
			FileVersion = ACADVersion.R2004,
			LineScaling = LineScaling.ViewScale,
			MergedViews = false,
			SharedCoords = false,
			TargetUnit = ExportUnit.Millimeter
		};
		return ExportViewWithOptions(document, folder, fileName, view, imageData, expOptions);
	}

	public static BoundsElementWriter ExportViewWithOptions(Document document, string folder, string fileName, View view, byte[] imageData, object exportOptions)
	{
		BoundingBoxUV boundingBoxUV = UnitConversion.FeetToMeters(view.Outline);
		// Both corners are multiplied by the view scale, so an outline edge at 0.2 in a view with
		// scale 100 becomes 20.
		boundingBoxUV.Min = boundingBoxUV.Min.Multiply(view.Scale);
		boundingBoxUV.Max = boundingBoxUV.Max.Multiply(view.Scale);
		XYZ origin = UnitConversion.FeetToMeters(view.Origin);
		// This is the world position of the outline's minimum corner, built along the view's right
		// and up axes from its origin.
		XYZ minCorner = view.RightDirection * boundingBoxUV.Min.U + view.UpDirection * boundingBoxUV.Min.V + origin;
		double u = origin.DotProduct(view.RightDirection);
		double v = origin.DotProduct(view.UpDirection);
		BoundingBoxUV bbInView = new BoundingBoxUV();
		// Shifting by the origin's coordinates along the right and up axes gives the extent in the
		// view plane's own frame.
		bbInView.Min = boundingBoxUV.Min + new UV(u, v);
		bbInView.Max = boundingBoxUV.Max + new UV(u, v);
		XYZ viewDirection = view.ViewDirection.Normalize();
		// Only the origin's depth along the view direction is kept, because its in-plane part is
		// already folded into bbInView.
		origin = origin.DotProduct(viewDirection) * viewDirection;
		if (exportOptions is DWGExportOptions)
		{
			List<ElementId> ids = new List<ElementId> { view.Id };
			document.Export(folder, fileName, ids, (DWGExportOptions)exportOptions);
		}
		else if (exportOptions is DWFXExportOptions)
		{
			ViewSet viewSet = new ViewSet();
			viewSet.Insert(view);
			document.Export(folder, fileName, viewSet, (DWFXExportOptions)exportOptions);
		}
		else
		{
			if (!(exportOptions is DWFExportOptions))
			{
				// Any options object other than the three Revit export option types is rejected.
				throw new NotSupportedException();
			}
			ViewSet viewSet = new ViewSet();
			viewSet.Insert(view);
			document.Export(folder, fileName, viewSet, (DWFExportOptions)exportOptions);
		}
		double? vpOriginZPlane = RevitDocumentHelpers.GetPlanViewOffset(view, PlanViewPlane.BottomClipPlane);
		// When both a bottom clip offset and a level exist, the vertical origin becomes the offset
		// plus the level elevation; otherwise the writer gets origin.Z.
		if (view.GenLevel != null && vpOriginZPlane.HasValue)
		{
			vpOriginZPlane = UnitConversion.FeetToMeters(vpOriginZPlane.Value) + UnitConversion.FeetToMeters(view.GenLevel.ProjectElevation);
		}
		double? levelElevation = view.GenLevel != null ? UnitConversion.FeetToMeters(view.GenLevel.ProjectElevation) : (double?)null;
		string name = TextSanitizer.Sanitize(view.Name, StringResolver.Decode(344074151));
		// Each vector is handed over with its components reordered as Y, Z, X.
		return new BoundsElementWriter(fileName, view.UniqueId, bbInView, new XYZ(origin.Y, vpOriginZPlane ?? origin.Z, origin.X), new XYZ(view.RightDirection.Y, view.RightDirection.Z, view.RightDirection.X), new XYZ(view.UpDirection.Y, view.UpDirection.Z, view.UpDirection.X), levelElevation, minCorner)
		{
			Reference = name,
			Description = name,
			Scale = view.Scale,
			Category = view.ViewType.ToString(),
			IsClosed = true
		};
	}
}
