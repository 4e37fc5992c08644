/*
 * Static helpers that turn a CAD_BoxProperty into a custom column and keep a column list keyed on
 * PropertyDefinitionMasterId. Adding skips an id that is already present, while removing and
 * replacing return false when the id is absent.
 */
#nullable enable

using System.Collections.Generic;
using System.Linq;

using PluginCore.RPC;
using PluginCore.Upload.RPC.Models;

internal sealed class CustomColumnBuilder
{
    /// <summary>
    /// Used only when CreateColumn receives a null width. TryAddColumn substitutes 200 first, so a
    /// null width passed through it gives 200, not 100.
    /// </summary>
    private static readonly int DEFAULT_EXPORT_WIDTH = 100;

    internal static PluginWeb_CustomColumn CreateColumn(CAD_BoxProperty prop, int? columnWidth)
        => new()
        {
            ColumnWidth           = columnWidth ?? DEFAULT_EXPORT_WIDTH,
            MatchName             = prop.PropertyName,
            ValueType             = prop.PropertyType,
            Name                  = prop.Name,
            Types                 = prop.RequiredForAssetTypes,
            PropertyDefinitionMasterId = prop.PropertyDefinitionMasterID,
        };

    internal static bool TryAddColumn(List<PluginWeb_CustomColumn> properties, CAD_BoxProperty prop, int? columnWidth)
    {
        var newProp = CreateColumn(prop, columnWidth ?? 200);

        // Only the master id is compared, so an existing column with other differing fields still
        // blocks the add.
        if (properties.All(p => p.PropertyDefinitionMasterId != newProp.PropertyDefinitionMasterId))
        {
            properties.Add(newProp);
            return true;
        } 
        else
        {
            return false;
        }
    }

    internal static bool TryRemoveColumn(List<PluginWeb_CustomColumn> cols, CAD_BoxProperty prop)
    {
        // The column is built only to read its master id, so the width given here has no effect.
        var newProp = CreateColumn(prop, 200);

        if (cols.All(p => p.PropertyDefinitionMasterId != newProp.PropertyDefinitionMasterId))
        {
            return false;
        }
        else
        {
            // Removes every column that has this id, not just the first one.
            cols.RemoveAll(p => p.PropertyDefinitionMasterId == newProp.PropertyDefinitionMasterId);
            return true;
        }
    }

    internal static bool TryReplaceColumn(List<PluginWeb_CustomColumn> cols, CAD_BoxProperty prop)
    {
        var newProp = CreateColumn(prop, 200);

        if (cols.All(p => p.PropertyDefinitionMasterId != newProp.PropertyDefinitionMasterId))
        {
            return false;
        }
        else
        {
            // FindIndex cannot return -1 here because the check above found a match. Only the
            // first match is replaced, and the new column's width is reset to 200.
            var i = cols.FindIndex( p => p.PropertyDefinitionMasterId == newProp.PropertyDefinitionMasterId);
            cols[i] = newProp;

            return true;
        }
    }

    internal static CAD_DropdownEntry CreateDropdownEntry(int? key, string display, string details, string id)
        => new()
        {
            Key          = key,
            Details      = details,
            DisplayValue = display,
            Id           = id,
        };
}
