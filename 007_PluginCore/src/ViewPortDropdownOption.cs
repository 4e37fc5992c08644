/*
 * Carries a dropdown's viewport id, display value, options, id and label. On load it fills the
 * display value and viewport id from the single imported web file, then copies the id back to that
 * file.
 */
using System.Linq;
using PluginCore.Upload.RPC.Models;
using PluginCore.RPC;

internal sealed class ViewPortDropdownOption : UploadSession
{
    private int? viewPortId;

    private string displayValue;

    private System.Collections.Generic.List<string> options;

    private string dropdownId;

    private string label;

    public int? GetViewPortId()
    {
        return viewPortId;
    }

    public void SetViewPortId(int? value)
    {
        viewPortId = value;
    }

    public string GetDisplayValue()
    {
        return displayValue;
    }

    public void SetDisplayValue(string value)
    {
        displayValue = value;
    }

    public System.Collections.Generic.List<string> GetOptions()
    {
        return options;
    }

    public void SetOptions(System.Collections.Generic.List<string> value)
    {
        options = value;
    }

    public string GetDropdownId()
    {
        return dropdownId;
    }

    public void SetDropdownId(string value)
    {
        dropdownId = value;
    }

    public string GetLabel()
    {
        return label;
    }

    public void SetLabel(string value)
    {
        label = value;
    }

    protected override void OnLoaded(BuildingUploadState state)
    {
        // SingleOrDefault yields null when no file is present and throws when there is more than
        // one.
        PluginWeb_File webFile = ImportPackage.oze.SingleOrDefault<PluginWeb_File>();
        if (webFile != null)
        {
            CAD_DropdownEntry dropdownEntry = FileKeyBuilder.eos(webFile);
            SetDisplayValue(dropdownEntry?.DisplayValue);

            // A null or non-numeric id gives a null viewport: "12" becomes 12, "abc" becomes null.
            if (!int.TryParse(dropdownEntry?.Id, out int value))
                SetViewPortId(null);
            else
                SetViewPortId(value);

            // The file's active viewport is set even when parsing failed, which clears it to null.
            webFile.ActiveViewPortID = GetViewPortId();
        }
    }
}
