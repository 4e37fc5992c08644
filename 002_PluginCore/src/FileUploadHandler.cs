using System;
using System.Collections.Generic;
using PluginCore.Upload.RPC.Models;
using PluginCore.RPC;

internal sealed class FileUploadHandler : UploadControllerBase
{
    private NamedItem _window;

    protected override void CloseDeferred()
    {
        ThreadMarshal.SendSync(new Action(this.CloseWindow), null);
    }

    protected override void CreateDialog()
    {
        ServiceWebView webView = GetWindowManager().resolver.Resolve(ModalWindowManager.LoadMode.Static);
        this._window = new NamedItem(webView);
        this._window.Closing += new System.ComponentModel.CancelEventHandler(this.Window_Closing);
    }

    private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
    {
        if (this._window != null)
        {
            // Unsubscribes first so that closing the window reports OnWindowClosed only once.
            this._window.Closing -= new System.ComponentModel.CancelEventHandler(this.Window_Closing);
        }
        OnWindowClosed();
    }

    protected override void ApplyDialogResult()
    {
        ProjectViewSite folder = GetSelector().GetSelectedFolder();
        int? parentFolderId = folder != null ? new int?(folder.ID) : null;
        // Without a selected project folder, the upload stops here before any window is shown.
        if (!parentFolderId.HasValue)
        {
            throw new ArgumentNullException(StringResolver.Decode(344105102));
        }

        // The window is configured and shown synchronously on the thread that ThreadMarshal sends
        // to.
        ThreadMarshal.SendSync(() =>
        {
            if (this._window != null)
            {
                this._window.Configure(GetWindowManager().GetHostTitle(), StringResolver.Decode(344105114), parentFolderId.Value.ToString());
                GetWindowManager().PushAndShow<NamedItem>(this._window);
            }
        }, null);
    }

    protected override void OnAttach()
    {
    }

    protected override void OnDetach()
    {
    }

    protected override void ReleaseResources()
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
        // The property with master ID -997 holds the order option. The chain yields null when the
        // property or its selection is absent.
        int? createOrderDropdown = properties.Find((CAD_BoxProperty p) => p.PropertyDefinitionMasterID == -997)?.DropdownValue?.SelectedEntry?.Key;
        this.OnFileProcessed(file, -997, createOrderDropdown);
    }

    private void CloseWindow()
    {
        // Relies on _window having been set by CreateDialog.
        this._window.Close();
    }
}
