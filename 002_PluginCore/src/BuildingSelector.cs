/*
 * Drives a WebView-hosted browser of building models for upload, built on BuildingModelCommitter
 * with a 400 by 500 size. The constructor points the view at a URI built from the host title and
 * GetContentName. ConfigureChannel exposes a BuildingSelectorCommands object bound to this
 * instance. Initialize lists the current site's buildings as BuildingModel rows, and
 * GetViewBuildingModels lists the models of one building id for the page.
 */
using PluginCore.Shared.Models;
using PluginCore.RPC;
using System;
using System.Collections.Generic;
using PluginCore.Upload.RPC.Models;
using System.Linq;
using PluginCore.Upload.RPC.Commands;

#nullable disable

/// <summary>上传模型浏览器UI</summary>
internal sealed class BuildingSelector : BuildingModelCommitter<BuildingModel>
{ 
    private readonly UploadControllerBase _plugin;

    /// <param name="plugin">插件实例</param>
    /// <param name="webView">WebView2实例</param>
    public BuildingSelector(UploadControllerBase plugin, ServiceWebView webView) : base(plugin, webView, 400, 500)
    {
        _plugin = plugin;
        // GetContentName supplies the second part of the joined URI, so changing it also changes
        // the page this view loads.
        webView.Source = new Uri(string.Join(StringResolver.Decode(344105391), new[] { plugin.GetCommandHost().GetHostTitle(), GetContentName() }));
    }

    #region 获取模型列表

    /// <summary>获取GUID模型列表</summary>
    internal override List<PluginWeb_ViewBuildingModel> GetViewBuildingModels(int guid)
    {
        List<ViewBuildingModel> results = _plugin.GetSessionInfo().GetService().GetBuildingModels(guid);
        // An empty result sets the shared plugin state to draft; nothing here sets it back.
        if (!results.Any()) _plugin.GetState().IsDraft = true;
        List<PluginWeb_ViewBuildingModel> list = results.Select(PluginWeb_ViewBuildingModel.From).ToList();
        // One extra entry built from null is always appended, so even an empty service result
        // returns a one-item list.
        list.Add(CreateViewModel(null));
        return list;
    }
    #endregion

    #region 自定义按钮

    /// <summary>构造自定义按钮</summary>
    /// <returns>自定义按钮</returns>
    public static PluginWeb_CustomButton CreateCustomButton() => new()
    {
        CustomSettingsMenu = StringResolver.Decode(344145438),
        Icon = StringResolver.Decode(344145463),
        Name = SettingsCatalog.Translate(StringResolver.Decode(344145452)),
        Placement = ButtonPlacement.Left
    };

    #endregion

    protected override string GetContentName()
    {
        return StringResolver.Decode(344145478);
    }

    public override void ConfigureChannel(ServiceWebView webView)
    {
        // 注册菜单命令类和WebView命令类
        var buildingSelectorCommands = new BuildingSelectorCommands(this);
        webView.RegisterService(buildingSelectorCommands);
    }

    /// <summary>初始化显示列表</summary>
    public override List<BuildingModel> Initialize()
    {
        CadServiceClient client = _plugin.GetSessionInfo().GetService();
        ProjectViewSite site = _plugin.GetClient();
        // Without a current site, 0 is still sent to GetBuildings rather than the call being
        // skipped.
        var guid = site == null ? 0 : site.ID;
        var results = client.GetBuildings(guid);
        return results.Select(r =>
        {
            return new BuildingModel()
            {
                BuildingBaseID = r.BaseID,
                BuildingID = r.BuildingID,
                Name = r.Name,
            };
        }).ToList();
    }
}
