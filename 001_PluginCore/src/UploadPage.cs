/*
 * Browser page backed by an IUploadHost. It points the browser at the host's base URL joined with
 * the page title and registers a command object that calls back into this page. Its queries read
 * the host's item collection and turn categories into key/value pairs. ValidatePropertyChanges
 * sends each requested change to the host and reports whether every group was accepted.
 */
using System;
using System.Collections.Generic;
using PluginCore.RPC;
using PluginCore.Upload.RPC.Commands;
using PluginCore.Upload.RPC.Models;

internal sealed class UploadPage : PageBase
{
    private readonly IUploadHost _sessionManager;

    public UploadPage(IUploadHost sm, BrowserControl browser) : base(sm, browser, 1000, 1200)
    {
        _sessionManager = sm;
        // The URL is the base URL and the title joined by a separator taken from ResourceStrings.
        browser.Source = new Uri(string.Join(ResourceStrings.Get(446017403), new string[] { sm.GetDataContext().GetBaseUrl(), GetTitle() }));
    }

    protected override string GetTitle()
    {
        return ResourceStrings.Get(445920736);
    }

    public override void RegisterCommands(BrowserControl browser)
    {
        // The commands object receives this page, so calls it receives through the browser can
        // reach these methods.
        PropertyMappingServiceCommands commands = new PropertyMappingServiceCommands(this);
        browser.RegisterObject<PropertyMappingServiceCommands>(commands);
    }

    public static PluginWeb_CustomButton CreateDefaultButton()
    {
        var button = new PluginWeb_CustomButton();
        button.CustomSettingsMenu = "ObjectsXydataPluginSettings";
        button.Icon = "/Content/images/pencil.png";
        // Only the button's name goes through PathHelper.Translate. The other values are fixed
        // literals.
        button.Name = PathHelper.Translate("ResetMappingChanges");
        button.Placement = ButtonPlacement.DialogBoxForm;
        return button;
    }

    public List<PluginWeb_File> GetFiles()
    {
        return _sessionManager.GetItemCollection().Files;
    }

    public List<KeyValueIntString> GetSelectedItems()
    {
        List<KeyValueIntString> returnList = new List<KeyValueIntString>();
        // Keeps only the categories that ItemFilters marks as sub-items, and each one becomes a
        // key/value pair.
        List<IBoxProperty> currentExportedCategories = _sessionManager.GetItemCollection().ExportedCategories(c => ItemFilters.IsSubItem(c));
        foreach (var cat in currentExportedCategories)
        {
            returnList.Add(new KeyValueIntString() { Key = cat.GetKey(), Value = cat.GetValue() });
        }
        return returnList;
    }

    public List<KeyValueIntString> MergeItems()
    {
        List<KeyValueIntString> returnList = new List<KeyValueIntString>();
        // Takes the categories that can have a type assignment and are not sub-items, the
        // complement of the filter in GetSelectedItems.
        List<IBoxProperty> currentExportedPsets = _sessionManager.GetItemCollection().ExportedCategories(c => c.CanHaveTypeAssignment() && !ItemFilters.IsSubItem(c));
        foreach (var pset in currentExportedPsets)
        {
            // An entry counts as a duplicate when its key matches or its value matches ignoring
            // case, and the first one seen wins. For example, (1, "Walls") followed by (2,
            // "walls") logs the second and leaves it out.
            var test = returnList.Find(kv => kv.Value.Equals(pset.GetValue(), StringComparison.InvariantCultureIgnoreCase) || kv.Key == pset.GetKey());
            if (test != null)
            {
                Logger.LogService().Write(String.Format("++++++++++++ Hittade ett fel >{0} {1} {2} {3}", test.Key, test.Value, pset.GetKey(), pset.GetValue()), null, false, true);
            }
            else
            {
                returnList.Add(new KeyValueIntString() { Key = pset.GetKey(), Value = pset.GetValue() });
            }
        }
        return returnList;
    }

    public bool ValidatePropertyChanges(List<PluginWeb_PropertyChanges> changes)
    {
        // Null or empty input counts as valid.
        if (changes == null || changes.Count <= 0)
        {
            return true;
        }

        string changedCategoryGuid = "";
        bool foundAnddChangeOk = false;
        bool allChangesOk = true;
        foreach (var pc in changes)
        {
            changedCategoryGuid = pc.Guid;

            // Reset for each group. The &= operator does not short-circuit, so every change in a
            // group is still sent to the host after one fails.
            foundAnddChangeOk = true;
            foreach (PropertyChange chg in pc.Changes)
            {
                foundAnddChangeOk &= _sessionManager.ExportJsonMappingSession(changedCategoryGuid, chg.GetKey(), chg.GetValue());
            }

            if (!foundAnddChangeOk)
            {
                // A failed category is logged and noted; the loop goes on with the remaining groups.
                allChangesOk = false;
                Logger.LogService().Write("Den kategori med id [" + changedCategoryGuid + "] som du försökte ändra egenskapmängden för, kunde tyvärr inte hittas.", null, false, false);
            }
        }

        // False when any change group was rejected, so callers can tell from the result.
        return allChangesOk;
    }

    public string GetSetting(string categoryGuid, int psetId)
    {
        // Passes the lookup straight to the host.
        return _sessionManager.GetPropertySet(categoryGuid, psetId);
    }

    public List<KeyValueIntString> GetList(string categoryDescription)
    {
        // The host builds the list from the description, and this page adds nothing.
        return _sessionManager.GetAvailableCategories(categoryDescription);
    }
}
