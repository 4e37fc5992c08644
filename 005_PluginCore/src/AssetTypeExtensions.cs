/*
 * Converts between two asset-kind enumerations, collapsing Drawing and View to Drawing and IFC and
 * Model to Model, and expanding each back to its pair. It also fills a dropdown's entries and
 * keeps its displayed value in step with its selected key.
 */
using PluginCore.RPC;
using System;
using System.Collections.Generic;
using System.Linq;

internal static class AssetTypeExtensions
{
  public static void SetEntries(this CAD_Dropdown dropdown, List<CAD_DropdownEntry> entries)
  {
    // Entries are assigned before the key is checked, so if the check fails the dropdown still
    // keeps the new list.
    dropdown.Entries = entries;
    if (!dropdown.SelectedKey.HasValue)
      return;
    // SingleOrDefault throws if two entries share the selected key. If no entry matches, the
    // result is null and the next lines throw.
    CAD_DropdownEntry cadDropdownEntry = entries.SingleOrDefault<CAD_DropdownEntry>(o => o.Key == dropdown.SelectedKey);
    if (cadDropdownEntry == null)
      throw new ArgumentOutOfRangeException(StringTable.cxg(-417567261), StringTable.cxg(-417567244));
    dropdown.Value = cadDropdownEntry.DisplayValue;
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
        // Any other kind is logged first and then thrown to the caller.
        ArgumentException exception = new ArgumentException(string.Format(StringTable.cxg(-417567384), (object) assetType));
        AppLogger.GetInstance().Log(StringTable.cxg(-417567058) + exception.Message, null, false, true);
        throw exception;
    }
  }

  public static List<AssetTypeEnum> ToAssetTypes(this List<AssetType> assetTypes)
  {
    List<AssetTypeEnum> result = new List<AssetTypeEnum>();
    assetTypes.ForEach(a =>
    {
      AssetTypeEnum assetTypeEnum = a.ToAssetType();
      // Duplicate mappings are dropped in first-seen order, so [Drawing, View, IFC] gives
      // [Drawing, Model].
      if (!result.Contains(assetTypeEnum))
        result.Add(assetTypeEnum);
    });
    return result;
  }

  public static List<AssetType> ToAssetKinds(this List<AssetTypeEnum> assetTypes)
  {
    List<AssetType> result = new List<AssetType>();
    assetTypes.ForEach(a =>
    {
      // Model expands to Model then IFC, and Drawing to Drawing then View, so [Model, Drawing]
      // gives [Model, IFC, Drawing, View]. Any other value is ignored.
      if (a == AssetTypeEnum.Model)
      {
        if (result.Contains(AssetType.Model))
          return;
        result.Add(AssetType.Model);
        result.Add(AssetType.IFC);
      }
      else
      {
        if (a != AssetTypeEnum.Drawing)
          return;
        if (!result.Contains(AssetType.Drawing))
          result.Add(AssetType.Drawing);
        if (result.Contains(AssetType.View))
          return;
        result.Add(AssetType.View);
      }
    });
    return result;
  }

  public static bool ContainsAssetKind(this List<AssetTypeEnum> assetTypes, AssetType assetType)
  {
    switch (assetType)
    {
      case AssetType.Drawing:
      case AssetType.View:
        return assetTypes.Any<AssetTypeEnum>(a => a == AssetTypeEnum.Drawing);
      case AssetType.IFC:
      case AssetType.Model:
        return assetTypes.Any<AssetTypeEnum>(a => a == AssetTypeEnum.Model);
      default:
        return false;
    }
  }
}
