/*
 * Runs a sized web page for configuring an IFC upload and gives the page's script side a proxy
 * into it. The page's address joins the command host's title and the content name with a slash.
 * ApplyIfcConfiguration stores the chosen configuration on the IFC file in the controller state
 * and reprocesses that file. Only when processing succeeds does it refresh the file list, close
 * the top window and apply the discipline code.
 */
using PluginCore.Upload.RPC.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

internal sealed class IfcUploadPage : ViewRequest
{
    private readonly UploadControllerBase controller;

    public IfcUploadPage(UploadControllerBase controller, ServiceWebView webView)
      : base(controller, webView, 400, 500)
    {
        this.controller = controller;
        webView.Source = new Uri(string.Join("/", controller.GetCommandHost().GetHostTitle(), this.GetContentName()));
    }

    [SpecialName]
    protected override string GetContentName() => "QuickSDIWindow.aspx";

    /// <summary>
    /// The CommitProxy wraps this page, so the page methods can be reached through the web view's
    /// service channel.
    /// </summary>
    public override void ConfigureChannel(ServiceWebView webView) => webView.TryRegisterService<CommitProxy>(new CommitProxy(this));

    public void ApplyIfcConfiguration(string configuration)
    {
        // FindFile decides which IFC file is used when the state holds several of them.
        PluginWeb_File pluginWebFile = this.controller.GetState().FindFile(file => file.FileAssetType == AssetType.IFC);
        if (pluginWebFile != null)
        {
            pluginWebFile.IFCConfiguration = configuration;
            if (this.controller.ProcessSingleFile(pluginWebFile.Guid, -998, configuration))
            {
                this.controller.UpdateAngularFiles(new List<PluginWeb_File>()
      {
        pluginWebFile
      }, ModalWindowManager.LoadMode.Static);
                this.controller.GetCommandHost().CloseTopWindow();
                this.controller.GetState().ApplyDisciplineCode(configuration);
                // Success returns early, so the log line below runs when no IFC file exists or
                // when processing fails.
                return;
            }
        }
        // The file name is empty in the message when no IFC file was found.
        ErrorLogger.GetInstance().Log("Apply Error[" + pluginWebFile?.FileName + "]" + configuration, null, false, true);
    }

    public bool IsNotEmpty(string value) => !string.IsNullOrEmpty(value);

    /// <summary>
    /// Returns the names of the state's custom columns in their existing order.
    /// </summary>
    public List<string> GetSourceNames() => this.controller.GetState().GetCustomColumns().Select<WebDataItem, string>(item => item.Name).ToList<string>();

    public string GetProjectName() => this.controller.GetState().GetLayoutController().GetOptionalValue();
}
