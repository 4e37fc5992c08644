/*
 * Plain data holders and delegate signatures with no behaviour of their own: measurement
 * statistics, a generic three-list batch, grid placement values, a web data item with two flags,
 * an ordered build-step enumeration and a 2D vector of doubles. Nothing here validates or links
 * fields, so callers must keep them consistent.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using PluginCore.RPC;
using PluginCore.Shared.Models;

internal sealed class MeasureSet
{
    public string Key;
    public string Label;
    public double MinValue;
    public double MaxValue;
    public double AverageValue;
    public double TotalValue;
    /// <summary>
    /// Each statistic has a plain double that defaults to 0 and a nullable twin that stays null
    /// until set, so "not measured" can be told apart from a real zero.
    /// </summary>
    public double? OptionalMinValue;
    public double? OptionalMaxValue;
    public double? OptionalAverageValue;
    public double? OptionalTotalValue;
    public double? OptionalCount;
}

public delegate void ItemChangedEventHandler(object sender, ItemPropertyChangedArgs e);

internal delegate object InvokeHandler(Vector3 target, object[] arguments, float[] values);

/// <summary>
/// The three lists start null; nothing here creates them or keeps an item in only one of them.
/// </summary>
internal sealed class ItemBatch<T>
{
    public List<T> Items;
    public List<T> Pending;
    public List<T> Archived;
}

internal sealed class GridSettings
{
    public string Label;
    public double Weight;
    public int Columns;
    public int Rows;
    public int Depth;
    public int Index;
    public double X;
    public double Y;
}

public sealed class WebDataItem : PluginWeb_AbstractData
{
    public bool IsEnabled;
    public bool IsDefault;
}

/// <summary>
/// Values run from 0 to 11 with no gaps, so comparing numeric values follows declaration order,
/// e.g. UPLOADING (8) &lt; COMPLETE (11).
/// </summary>
public enum BuildStep
{
    NONE = 0,
    PROPERTIES = 1,
    EXPORTROOMS = 2,
    EXPORTVIEWS = 3,
    EXPORT3D = 4,
    VALIDATION_COMPLEXITY = 5,
    EXPORTSHEETS = 6,
    PACKAGING = 7,
    UPLOADING = 8,
    BOXUPLOADING = 9,
    VALIDATING = 10,
    COMPLETE = 11,
}

public struct Vector2D
{
    public double X;
    public double Y;
}
