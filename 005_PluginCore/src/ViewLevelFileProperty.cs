/*
 * Defines a read-only text property for drawing and view files that describes the building level
 * each file's view belongs to. SetTextValues loads the levels that have an elevation, finds the
 * view behind each file and matches it to the nearest level by comparing elevations with the
 * view's GetScale value. It then writes "name, separator, number, suffix" into the file's
 * property. The generated-name setter sets that text from a view description, or clears it when
 * given ClearToken. The generated-name getter reads the text back.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using PluginCore.RPC;
using PluginCore.Upload.RPC.Models;

internal sealed class ViewLevelFileProperty : BasePropertyDefinition
{
    /// <summary>
    /// A fresh Guid string is made once per process, so no real view description is expected to
    /// equal it. Passing it to the setter clears the text.
    /// </summary>
    public static readonly string ClearToken = System.Guid.NewGuid().ToString();
    
    private readonly string label = Localizer.dbp(StringTable.cxg(-417572873));

    public override string GetLabel()
    {
        return label;
    }

    public override bool IsEditableValue()
    {
        return false;
    }

    public override int GetMasterId()
    {
        return -995;
    }

    public override List<AssetType> GetAssetTypes()
    {
        return new List<AssetType>
        {
            AssetType.Drawing, AssetType.View
        };
    }

    public override int GetDisplayOrder()
    {
        return 115;
    }

    public override int GetLengthLimit()
    {
        return 11;
    }

    public override PropertyTypeEnum GetPropertyType()
    {
        return PropertyTypeEnum.Text;
    }

    /// <summary>
    /// Builds a non-editable text property whose text and dropdown stay null until SetTextValues or
    /// the setter fill the text.
    /// </summary>
    public override CAD_BoxProperty CreateProperty()
    {
        var property = new CAD_BoxProperty();
        property.DisplayValue = GetLabel();
        property.Name = GetLabel();
        property.PropertyName = GetLabel();
        property.RequiredForAssetTypes = GetAssetTypes().ToAssetTypes();
        property.PropertyDefinitionMasterID = GetMasterId();
        property.IsEditable = IsEditableValue();
        property.PropertyType = GetPropertyType();
        property.TextValue = null;
        property.DropdownValue = null;
        return property;
    }

    public override bool IsApplicable(UploadPluginBase plugin)
    {
        return true;
    }

    public override void SetTextValues(UploadPluginBase plugin, List<PluginWeb_File> files)
    {
        var levels = new List<ViewLevel>();
        // Levels without an elevation are dropped, so FindClosestLevel can read Elevation.Value
        // directly. A null mapping or null Levels leaves the list empty, and every view then falls
        // back to its own name.
        var mapping = plugin.bgx().fif().lik(plugin.GetUploadModel().bjc().BuildingID, plugin.GetUploadModel().bjc().BuildingModelID);
        if (mapping?.Levels != null)
            levels = mapping.Levels.Where(x => x.Elevation.HasValue).ToList();

        var views = plugin.GetUploadModel().bja();

        foreach (var file in files)
        {
            ViewDefinition view = null;
            WebPluginData data = plugin.GetUploadModel().bkp(file.Guid);
            // Model and IFC files are skipped. Any other type leaves view null and is skipped
            // below.
            switch (file.FileAssetType)
            {
                case AssetType.Drawing:
                    view = FindDrawingView(data, file, views);
                    break;

                case AssetType.View:
                    view = FindView(data, views);
                    break;

                case AssetType.Model:
                    continue;

                case AssetType.IFC:
                    continue;
            }

            if (view != null)
            {
                // The match, possibly null, is handed to the view, so GetLevel here and in the
                // setter reflects it.
                view.SetLevel(FindClosestLevel(view, levels));

                var property = cad(file);
                if (property != null)
                {
                    // With no level, the view's name and its GetScale number are used instead. The
                    // invariant culture keeps the decimal separator fixed.
                    if (view.GetLevel() == null)
                    {
                        property.TextValue = view.Name + StringTable.cxg(-417501626) +
                            view.GetScale().ToString(StringTable.cxg(-417501607), CultureInfo.InvariantCulture) +
                            StringTable.cxg(-417501614);
                    }
                    else
                    {
                        property.TextValue = view.GetLevel().Name + StringTable.cxg(-417501626) +
                            view.GetLevel().Elevation.Value.ToString(StringTable.cxg(-417501607), CultureInfo.InvariantCulture) +
                            StringTable.cxg(-417501614);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Only levels within 0.2 of the view's value count. One within 0.01 wins over near ones, and
    /// each later winner must be strictly closer, so ties keep the first. For a value of 3.0 and
    /// levels 3.15, 3.05 and 3.004, the pick moves 3.15, then 3.05, then 3.004. After an exact hit,
    /// near levels are ignored.
    /// </summary>
    private ViewLevel FindClosestLevel(ViewDefinition view, List<ViewLevel> levels)
    {
        bool consistentdata = false;
        double exactTolerance = 0.01;
        double nearTolerance = 0.2;
        double elevation = view.GetScale();
        ViewLevel closest = null;

        foreach (var vl in levels)
        {
            if (Math.Abs(vl.Elevation.Value - elevation) < nearTolerance)
            {
                if (Math.Abs(vl.Elevation.Value - elevation) < exactTolerance)
                {
                    exactTolerance = Math.Abs(vl.Elevation.Value - elevation);
                    consistentdata = true;
                    closest = vl;
                }
                else if (!consistentdata)
                {
                    nearTolerance = Math.Abs(vl.Elevation.Value - elevation);
                    closest = vl;
                }
            }
        }

        return closest;
    }

    private ViewDefinition FindDrawingView(WebPluginData data, PluginWeb_File file, List<ViewDefinition> views)
    {
        // The file's property with master ID -997 selects a dropdown entry. Its Id is matched to
        // an item Guid in the plugin data, and that item's description is matched to a view's
        // description. Any missing step returns null.
        var propertyhelper = file.GetPropertyIfExists(-997);
        if (propertyhelper == null)
            return null;

        var selectedId = propertyhelper.DropdownValue.SelectedEntry.Id;
        var entry = data.GetItems().Find(e => e.Guid == selectedId);

        if (entry == null || entry.description == null)
            return null;

        return views.Find(v => v.GetDescription() == entry.description);
    }

    private ViewDefinition FindView(WebPluginData data, List<ViewDefinition> views)
    {
        // A view file maps to the first view whose GetUnit equals the data's Guid.
        return views.Find(v => v.GetUnit() == data.Guid);
    }

    /// <summary>
    /// Null or empty input returns false with no change. Otherwise the text must equal a view
    /// description. The view's existing level is used, with a different suffix from SetTextValues.
    /// The error is filled only when the file lacks the property.
    /// </summary>
    public override bool __ne82958269ebee2463318a5b2(UploadPluginBase plugin, PluginWeb_File file, object value, ref string error)
    {
        var property = cad(file);
        if (property != null)
        {
            var text = Convert.ToString(value);
            if (string.IsNullOrEmpty(text))
                return false;

            if (text == ClearToken)
            {
                property.TextValue = string.Empty;
                return true;
            }

            var view = plugin.GetUploadModel().bja().Find(v => v.GetDescription() == text);
            if (view == null)
                return false;

            if (view.GetLevel() != null)
            {
                property.TextValue = view.GetLevel().Name + StringTable.cxg(-417501626) +
                    view.GetLevel().Elevation.Value.ToString(StringTable.cxg(-417501607), CultureInfo.InvariantCulture) +
                    StringTable.cxg(-417567970);
                return true;
            }

            property.TextValue = view.Name + StringTable.cxg(-417501626) +
                view.GetScale().ToString(StringTable.cxg(-417501607), CultureInfo.InvariantCulture) +
                StringTable.cxg(-417567970);
            return true;
        }

        error = file.Name + StringTable.cxg(-417572927);
        return false;
    }

    /// <summary>
    /// Returns the stored text, which can still be null after CreateProperty, or an empty string
    /// when the file has no such property.
    /// </summary>
    public override string __ndfa792a2bb36c94445a1e7b2(PluginWeb_File file)
    {
        var property = cad(file);

        if (property != null)
        {
            return property.TextValue;
        }

        return string.Empty;
    }
}
