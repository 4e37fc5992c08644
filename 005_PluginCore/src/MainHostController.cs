/*
 * Drives an upload plugin's single web-view window. CreateWindow builds the window and hooks its
 * Closing event. LoadSelectedId sends the selected record's ID to the window and shows it on the
 * UI dispatcher. Closing unhooks the handler before calling bgm. OnFileSelected reads the chosen
 * dropdown key of the property with master ID -997 and reports it through OnFileProcessed.
 */
using System;
using System.ComponentModel;
using PluginCore.RPC;
using PluginCore.Upload.RPC.Models;

internal sealed class MainHostController : UploadPluginBase
{
    private const int MasterPropertyId = -997;

    private LabelledItem window;

    protected override void OnInitialize()
    {
        UiDispatcher.juf(new Action(CloseWindow), null);
    }

    protected override void CreateWindow()
    {
        WebView webView = bgj().Services.bvc(WindowHost.ClientTarget.Static);
        window = new LabelledItem(webView);
        window.Closing += new CancelEventHandler(OnWindowClosing);
    }

    private void OnWindowClosing(object sender, CancelEventArgs e)
    {
        if (window != null)
        {
            window.Closing -= new CancelEventHandler(OnWindowClosing);
        }
        bgm();
    }

    protected override void LoadSelectedId()
    {
        BuildingRecord record = bgp().eni();
        int? selectedId = record?.ID;
        // Throws when there is no selected record or when the record has no ID.
        if (!selectedId.HasValue)
        {
            throw new ArgumentNullException(StringTable.cxg(-417466576));
        }
        UiDispatcher.juf(new Action(() =>
        {
            // Checked inside the dispatched action because the field may still be unset when the
            // action runs.
            if (window != null)
            {
                window.__ne9a44d39b3f156260e39ce15(bgj().GetOwnerKey(), StringTable.cxg(-417466588), selectedId.Value.ToString());
                bgj().PushAndShow<LabelledItem>(window);
            }
        }), null);
    }

    protected override void OnOpened()
    {
    }

    protected override void __n86a27e28a7b6c12cadb25332()
    {
    }

    protected override void OnDisposing()
    {
        Dispose();
    }

    protected override DefaultItemHost CreateUploadSettings()
    {
        return new DataModelImplementation();
    }

    public override void OnFileSelected(PluginWeb_File file)
    {
        // Yields null when no property matches, when it has no dropdown value or when nothing is
        // selected; that null is passed on as is.
        int? selectedKey = file.Properties.Find((CAD_BoxProperty p) => p.PropertyDefinitionMasterID == MasterPropertyId)?.DropdownValue?.SelectedEntry?.Key;
        OnFileProcessed(file, MasterPropertyId, selectedKey);
    }

    private void CloseWindow()
    {
        window?.Close();
    }
}
