/*
 * Supplies a read-only text box property that labels Drawing and View files with a building level
 * name and elevation. UpdateFileLabels loads the view levels that have an elevation from the level
 * mapping of the current building and model, and finds each file's building level. It passes the
 * nearest view level to kis and writes "Name ( elevation )" into the file's box property.
 * TrySetTextValue writes the same text plus " *" for a level picked by its kil() value, or clears
 * it when given EmptyValueMarker. GetTextValue reads the text back.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using PluginCore.RPC;
using PluginCore.Upload.RPC.Models;

internal sealed class BoxPropertyProvider : BoxProperty
{
	public BoxPropertyProvider()
	{
	}

	public override string GetDisplayName()
	{
		return this.displayName;
	}

	public override bool IsEditable()
	{
		return false;
	}
	public override int GetPropertyDefinitionId()
	{
		return -995;
	}

	public override List<ExportItemKind> GetRequiredAssetTypes()
	{
		return new List<ExportItemKind>
		{
			ExportItemKind.Drawing,
			ExportItemKind.View
		};
	}

	public override int GetPropertyCode()
	{
		return 115;
	}

	public override int GetCategoryId()
	{
		return 11;
	}

	public override PropertyTypeEnum __n3647d2653fa2e85feace7f0f()
	{
		return PropertyTypeEnum.Text;
	}

	/// <summary>
	/// Builds a new box property from this class's getters, with the display name in all three name
	/// fields and no text or dropdown value set.
	/// </summary>
	public override CAD_BoxProperty __n6e460caacc24525d94d0c893()
	{
		return new CAD_BoxProperty
		{
			DisplayValue = this.GetDisplayName(),
			Name = this.GetDisplayName(),
			PropertyName = this.GetDisplayName(),
			RequiredForAssetTypes = AssetTypeConverter.jdz(this.GetRequiredAssetTypes()),
			PropertyDefinitionMasterID = this.GetPropertyDefinitionId(),
			IsEditable = this.IsEditable(),
			PropertyType = this.__n3647d2653fa2e85feace7f0f(),
			TextValue = null,
			DropdownValue = null
		};
	}

	public override bool IsApplicable(PluginContext context)
	{
		return true;
	}

	public override void UpdateFileLabels(PluginContext context, List<PluginWeb_File> files)
	{
		List<ViewLevel> viewLevels = new List<ViewLevel>();
		LevelMapping levelMapping = context.dfb().hju().guj(context.kuw().lwc().BuildingID, context.kuw().lwc().BuildingModelID);
		// If the mapping or its level list is null, viewLevels stays empty, so FindClosestLevel
		// returns null for every file.
		if (((levelMapping != null) ? levelMapping.Levels : null) != null)
		{
			// Only levels with an elevation are kept, which lets FindClosestLevel read
			// Elevation.Value without a null check.
			viewLevels = (from k in levelMapping.Levels
			where k.Elevation != null
			select k).ToList<ViewLevel>();
		}
		List<BuildingLevel> buildingLevels = context.kuw().lwa();
		foreach (PluginWeb_File file in files)
		{
			BuildingLevel level = null;
			DrawingInfo3 drawing = context.kuw().lxp(file.Guid);
			switch (file.FileAssetType)
			{
			case ExportItemKind.Drawing:
				level = this.FindDrawingLevel(drawing, file, buildingLevels);
				break;
			case ExportItemKind.View:
				level = this.FindViewLevel(drawing, buildingLevels);
				break;
			case ExportItemKind.Model:
			case ExportItemKind.IFC:
				// Model and IFC files get no label; other kinds not listed leave level null and
				// are skipped as well.
				continue;
			}
			if (level != null)
			{
				level.kis(this.FindClosestLevel(level, viewLevels));
				CAD_BoxProperty boxProperty = this.kic(file);
				if (boxProperty != null)
				{
					// When kir() is null the label uses the building level's own Name and kin(),
					// otherwise kir()'s Name and Elevation, both with two decimals and invariant
					// culture, e.g. 3.5 becomes "( 3.50 )".
					if (level.kir() == null)
					{
						boxProperty.TextValue = level.Name + " ( " + level.kin().ToString("0.00", CultureInfo.InvariantCulture) + " )";
					}
					else
					{
						boxProperty.TextValue = level.kir().Name + " ( " + level.kir().Elevation.Value.ToString("0.00", CultureInfo.InvariantCulture) + " )";
					}
				}
			}
		}
	}

	/// <summary>
	/// Returns the view level nearest to kin() within 0.2, and prefers any match under 0.01. For
	/// elevation 3.00 and view levels 3.15, 3.05 and 3.005 in that order, the result moves from
	/// 3.15 (0.15) to 3.05 (0.05) to 3.005, which is exact. After an exact match only a closer
	/// exact one can replace it. Both comparisons are strict, and the result is null when nothing
	/// lies within 0.2.
	/// </summary>
	private ViewLevel FindClosestLevel(BuildingLevel level, List<ViewLevel> viewLevels)
	{
		bool exactMatch = false;
		double exactTolerance = 0.01;
		double tolerance = 0.2;
		double elevation = level.kin();
		ViewLevel result = null;
		foreach (ViewLevel viewLevel in viewLevels)
		{
			if (Math.Abs(viewLevel.Elevation.Value - elevation) < tolerance)
			{
				if (Math.Abs(viewLevel.Elevation.Value - elevation) < exactTolerance)
				{
					exactTolerance = Math.Abs(viewLevel.Elevation.Value - elevation);
					exactMatch = true;
					result = viewLevel;
				}
				else if (!exactMatch)
				{
					tolerance = Math.Abs(viewLevel.Elevation.Value - elevation);
					result = viewLevel;
				}
			}
		}
		return result;
	}

	private BuildingLevel FindDrawingLevel(DrawingInfo3 drawing, PluginWeb_File file, List<BuildingLevel> buildingLevels)
	{
		// A drawing's level comes from the selected dropdown entry of property -997. That entry's
		// Id is matched to a Guid in drawing.glu(), and that item's gjq is matched to a building
		// level's kil(). The result is null if the property is absent, no item matches, or gjq is
		// null.
		CAD_BoxProperty boxProperty = file.GetPropertyIfExists(-997);
		if (boxProperty == null)
		{
			return null;
		}
		string id = boxProperty.DropdownValue.SelectedEntry.Id;
		DrawingInfo2 found = drawing.glu().Find((DrawingInfo2 k) => k.Guid == id);
		if (found == null || found.gjq == null)
		{
			return null;
		}
		return buildingLevels.Find((BuildingLevel k) => k.kil() == found.gjq);
	}

	private BuildingLevel FindViewLevel(DrawingInfo3 view, List<BuildingLevel> buildingLevels)
	{
		// A view's level is the building level whose kip() equals the view's Guid, or null.
		return buildingLevels.Find((BuildingLevel k) => k.kip() == view.Guid);
	}

	public override bool TrySetTextValue(PluginContext context, PluginWeb_File file, object value, ref string error)
	{
		CAD_BoxProperty boxProperty = this.kic(file);
		if (boxProperty != null)
		{
			string text = Convert.ToString(value);
			// Null or empty input is rejected without setting error.
			if (string.IsNullOrEmpty(text))
			{
				return false;
			}
			// The marker clears the label and counts as success.
			if (text == BoxPropertyProvider.EmptyValueMarker)
			{
				boxProperty.TextValue = string.Empty;
				return true;
			}
			BuildingLevel level = context.kuw().lwa().Find((BuildingLevel k) => k.kil() == text);
			if (level == null)
			{
				error = file.Name + ": building level could not be found.";
				return false;
			}
			// Same label text as UpdateFileLabels, with a trailing " *" that sets labels written
			// here apart from the ones it computes.
			if (level.kir() != null)
			{
				boxProperty.TextValue = level.kir().Name + " ( " + level.kir().Elevation.Value.ToString("0.00", CultureInfo.InvariantCulture) + " ) *";
			}
			else
			{
				boxProperty.TextValue = level.Name + " ( " + level.kin().ToString("0.00", CultureInfo.InvariantCulture) + " ) *";
			}
			return true;
		}
		else
		{
			error = file.Name + ": could not be found in Calbedex data.";
			return false;
		}
	}

	public override string GetTextValue(PluginWeb_File file)
	{
		CAD_BoxProperty boxProperty = this.kic(file);
		if (boxProperty != null)
		{
			return boxProperty.TextValue;
		}
		return string.Empty;
	}

	private readonly string displayName = MessageCatalog.dak(ResourceDecoder.GetString(1125848516));
	/// <summary>
	/// A new Guid on every run, so callers must compare against this field, not a stored literal.
	/// </summary>
	public static readonly string EmptyValueMarker = Guid.NewGuid().ToString();
}
