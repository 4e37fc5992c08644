/*
 * Runs an upload page inside a web-view window for an export source. RegisterCommands builds the
 * window and ties its Closing event to Stop. OnStart requires the session's current site, then, on
 * the UI thread via ThreadMarshal.SendSync, navigates the window to the page with that site's ID
 * and shows it. When the session stops, the window is closed on that same thread, and after
 * stopping the controller disposes itself. OnFileSelected forwards each selected file together
 * with the dropdown key of its property -997.
 */
using System;
using System.Collections.Generic;
using PluginCore.Upload.RPC.Models;
using PluginCore.RPC;

internal sealed class FileUploadHandler : UploadControllerBase
{
    private BoxUpload.NamedItem _window;

    /// <summary>
    /// The upload page's controller on an export source, set up but not yet run (DocumentExporter
    /// runs it); null when login yields no connected session.
    /// </summary>
    internal static FileUploadHandler Create(IExportSource source)
    {
        return Create<FileUploadHandler>(new object[] { source });
    }

    protected override void OnSessionStopping()
    {
        ThreadMarshal.SendSync(new Action(this.CloseWindow), null);
    }

    protected override void RegisterCommands()
    {
        ServiceWebView webView = GetCommandHost().resolver.GetHost(ModalWindowManager.LoadMode.Static);
        this._window = new BoxUpload.NamedItem(webView);
        this._window.Closing += new System.ComponentModel.CancelEventHandler(this.Window_Closing);
    }

    private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
    {
        if (this._window != null)
        {
            // Unsubscribing first means that a later Close of this window, such as the one from
            // CloseWindow, no longer reaches this handler, so Stop is not called again from here.
            this._window.Closing -= new System.ComponentModel.CancelEventHandler(this.Window_Closing);
        }
        Stop();
    }

    protected override void OnStart()
    {
        ProjectViewSite folder = GetSession().GetCurrentSite();
        int? parentFolderId = folder != null ? new int?(folder.ID) : null;
        // Without a current site there is no folder ID, so the controller throws instead of
        // opening the window.
        if (!parentFolderId.HasValue)
        {
            throw new ArgumentNullException(StringResolver.Decode(344105102));
        }

        ThreadMarshal.SendSync(() =>
        {
            if (this._window != null)
            {
                this._window.NavigateToJoined(GetCommandHost().GetHostTitle(), StringResolver.Decode(344105114), parentFolderId.Value.ToString());
                GetCommandHost().PushAndShow<BoxUpload.NamedItem>(this._window);
            }
        }, null);
    }

    protected override void RegisterHandlers()
    {
    }

    protected override void OnDetach()
    {
    }

    protected override void OnAfterStop()
    {
        this.Dispose();
    }

    protected override PluginRegistry CreateUploadOptions()
    {
        return new DefaultViewModel();
    }

    public override void OnFileSelected(PluginWeb_File file)
    {
        List<CAD_BoxProperty> properties = file.Properties;
        // The key is null when no property has master ID -997 or when that property has no
        // dropdown or selected entry. The null is passed on as is.
        int? createOrderDropdown = properties.Find((CAD_BoxProperty p) => p.PropertyDefinitionMasterID == -997)?.DropdownValue?.SelectedEntry?.Key;
        this.OnFileProcessed(file, -997, createOrderDropdown);
    }

    private void CloseWindow()
    {
        // Relies on _window having been set by RegisterCommands.
        this._window.Close();
    }
}
