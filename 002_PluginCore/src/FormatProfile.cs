using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

/// <summary>
/// Maps a type name to its selectable presets, file extension and description; the first preset is
/// the primary one.
/// </summary>
[ComVisible(false)]
public sealed class FormatProfile
{
    #region FIELDS

    private List<TextPreset> formats;

    private TextPreset primaryFormat;

    private string extension;

    private string description;

    private string typeName;

    #endregion FIELDS

    /// <summary>
    /// Unknown or null type names fall back to the Standard and Plain presets, so every profile has
    /// at least one format and the [0] access is safe.
    /// </summary>
    public FormatProfile(string typeName = null)
    {
        if (typeName == StringResolver.Decode(344067247))
        {
            this.SetFormats(new List<TextPreset>
            {
                TextPreset.Light
            });
            this.SetExtension(StringResolver.Decode(344066832));
            this.SetDescription(StringResolver.Decode(344139589));
        }
        else if (typeName == StringResolver.Decode(344119527))
        {
            this.SetFormats(new List<TextPreset>
            {
                TextPreset.Wide,
                TextPreset.Detailed
            });
            this.SetExtension(StringResolver.Decode(344139668));
            this.SetDescription(StringResolver.Decode(344139690));
        }
        else if (typeName == StringResolver.Decode(344119537))
        {
            this.SetFormats(new List<TextPreset>
            {
                TextPreset.Bare
            });
            this.SetExtension(StringResolver.Decode(344066855));
            this.SetDescription(StringResolver.Decode(344139538));
        }
        else if (typeName == StringResolver.Decode(344067300))
        {
            this.SetFormats(new List<TextPreset>
            {
                TextPreset.Sparse
            });
            this.SetExtension(StringResolver.Decode(344066895));
            this.SetDescription(StringResolver.Decode(344139538));
        }
        else if (typeName == StringResolver.Decode(344067288))
        {
            this.SetFormats(new List<TextPreset>
            {
                TextPreset.Narrow
            });
            this.SetExtension(StringResolver.Decode(344139573));
            this.SetDescription(StringResolver.Decode(344139589));
        }
        else if (typeName == StringResolver.Decode(344067327))
        {
            this.SetFormats(new List<TextPreset>
            {
                TextPreset.Bold
            });
            this.SetExtension(StringResolver.Decode(344066855));
            this.SetDescription(StringResolver.Decode(344139538));
        }
        else if (typeName == StringResolver.Decode(344119494))
        {
            this.SetFormats(new List<TextPreset>
            {
                TextPreset.Extended
            });
            this.SetExtension(StringResolver.Decode(344066855));
            this.SetDescription(StringResolver.Decode(344139589));
        }
        else if (typeName == StringResolver.Decode(344067268))
        {
            this.SetFormats(new List<TextPreset>
            {
                TextPreset.Heavy
            });
            this.SetExtension(StringResolver.Decode(344139573));
            this.SetDescription(StringResolver.Decode(344139589));
        }
        else if (typeName == StringResolver.Decode(344119509))
        {
            this.SetFormats(new List<TextPreset>
            {
                TextPreset.Dense
            });
            this.SetExtension(StringResolver.Decode(344139573));
            this.SetDescription(StringResolver.Decode(344139589));
        }
        else
        {
            this.SetFormats(new List<TextPreset>
            {
                TextPreset.Standard,
                TextPreset.Plain
            });
            this.SetExtension(StringResolver.Decode(344066855));
            this.SetDescription(StringResolver.Decode(344139538));
        }
        this.SetPrimaryFormat(this.Formats()[0]);
        this.SetTypeName(typeName);
    }

    public List<TextPreset> Formats()
    {
        return this.formats;
    }

    private void SetFormats(List<TextPreset> value)
    {
        this.formats = value;
    }

    public TextPreset PrimaryFormat()
    {
        return this.primaryFormat;
    }

    private void SetPrimaryFormat(TextPreset value)
    {
        this.primaryFormat = value;
    }

    public string Extension()
    {
        return this.extension;
    }

    private void SetExtension(string value)
    {
        this.extension = value;
    }

    public string Description()
    {
        return this.description;
    }

    private void SetDescription(string value)
    {
        this.description = value;
    }

    public string TypeName()
    {
        return this.typeName;
    }

    private void SetTypeName(string value)
    {
        this.typeName = value;
    }

    /// <summary>
    /// Out-of-range indices are caught and logged, leave the primary format unchanged and return
    /// false.
    /// </summary>
    public bool TrySelectFormat(int index)
    {
        try
        {
            TextPreset format = this.Formats()[index];
            this.SetPrimaryFormat(format);
            return true;
        }
        catch (Exception ex)
        {
            ErrorLogger.GetInstance().Log(string.Format(StringResolver.Decode(344139771), index, this.TypeName()), ex, false, false);
        }
        return false;
    }

    /// <summary>
    /// True when the primary preset names no metadata service (its title, the address the
    /// validation and upload-log clients are created on), as the Sparse and Bare presets do.
    /// </summary>
    public bool IsBlocked()
    {
        return this.PrimaryFormat().GetTitle() == null;
    }

    public bool IsSpecialFormat()
    {
        return this.NeedsConversion() || this.IsCompatible();
    }

    public bool IsCompatible()
    {
        // Compact never appears in the lists built by the constructor, so here it only matches
        // Standard.
        return this.PrimaryFormat().Equals(TextPreset.Standard) || this.PrimaryFormat().Equals(TextPreset.Compact);
    }

    public bool NeedsConversion()
    {
        // Extended counts only with the one type name that offers it.
        return this.PrimaryFormat().Equals(TextPreset.Extended) && this.TypeName() == StringResolver.Decode(344119494);
    }
}
