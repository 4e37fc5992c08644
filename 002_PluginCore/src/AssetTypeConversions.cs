/*
 * Converts between the detailed AssetType values and the coarser AssetTypeEnum used by property
 * models, and keeps a dropdown's shown value in step with its selected key. Drawing and View
 * become Drawing, and IFC and Model become Model. The reverse direction expands each category back
 * into both of its members. An unknown AssetType is logged through ErrorLogger and then thrown.
 */
using System.Collections.Generic;
using System.Linq;
using PluginCore;
using PluginCore.RPC;
using PluginCore.RPC.Models;

internal static class AssetTypeConversions
{
    /// <summary>
    /// Replaces the entries first. If a key is selected, exactly one entry must carry it, and its
    /// DisplayValue is copied into Value. SingleOrDefault throws if two entries share the key, and
    /// no match throws ArgumentOutOfRangeException after Entries has already been replaced.
    /// </summary>
    public static void SetEntries(this CAD_Dropdown dropdownProperty, List<CAD_DropdownEntry> entries)
    {
        dropdownProperty.Entries = entries;

        if (dropdownProperty.SelectedKey.HasValue)
        {
            var entryForValue = entries.SingleOrDefault(a => a.Key == dropdownProperty.SelectedKey);
            if (entryForValue == null)
            {
#pragma warning disable CS0618 // Type or member is obsolete
                throw new System.ArgumentOutOfRangeException(StringResolver.Decode(344144477), StringResolver.Decode(344144458));
#pragma warning restore CS0618 // Type or member is obsolete
            }

            var valueText = entryForValue.DisplayValue;
            dropdownProperty.Value = valueText;
        }
    }

    public static AssetTypeEnum ToAssetType(this AssetType assetType)
    {
        switch (assetType)
        {
            case AssetType.Drawing:
            case AssetType.View:
                return AssetTypeEnum.Drawing;

            case AssetType.IFC:
            case AssetType.Model:
                return AssetTypeEnum.Model;

            default:
                var ex = new System.ArgumentException(string.Format(StringResolver.Decode(344144598), assetType));
                ErrorLogger.GetInstance().Log(StringResolver.Decode(344144144) + ex.Message, null, false, true);
                throw ex;
        }
    }

    /// <summary>
    /// Keeps only the first occurrence of each mapped value, in input order. For example, [View,
    /// Drawing, IFC] gives [Drawing, Model].
    /// </summary>
    public static List<AssetTypeEnum> ToAssetTypes(this List<AssetType> assetTypes)
    {
        var required = new List<AssetTypeEnum>();

        assetTypes.ForEach(a =>
        {
            var mapped = ToAssetType(a);
            if (!required.Contains(mapped))
            {
                required.Add(mapped);
            }
        });

        return required;
    }

    /// <summary>
    /// Checks only the first member of each pair, so each pair is added once. For example, [Model,
    /// Drawing, Model] gives [Model, IFC, Drawing, View].
    /// </summary>
    public static List<AssetType> ToAssetKinds(this List<AssetTypeEnum> assetTypes)
    {
        var ffList = new List<AssetType>();

        assetTypes.ForEach(a =>
        {
            switch (a)
            {
                case AssetTypeEnum.Model:
                    if (!ffList.Contains(AssetType.Model))
                    {
                        ffList.Add(AssetType.Model);
                        ffList.Add(AssetType.IFC);
                    }

                    break;

                case AssetTypeEnum.Drawing:
                    if (!ffList.Contains(AssetType.Drawing))
                    {
                        ffList.Add(AssetType.Drawing);
                        ffList.Add(AssetType.View);
                    }

                    break;
            }
        });

        return ffList;
    }

    /// <summary>
    /// Any other AssetType gives false here rather than throwing as ToAssetType does.
    /// </summary>
    public static bool ContainsAssetType(this List<AssetTypeEnum> assetTypes, AssetType assetType)
    {
        switch (assetType)
        {
            case AssetType.View:
            case AssetType.Drawing:
                return assetTypes.Any(a => a == AssetTypeEnum.Drawing);

            case AssetType.IFC:
            case AssetType.Model:
                return assetTypes.Any(a => a == AssetTypeEnum.Model);
        }

        return false;
    }
}
