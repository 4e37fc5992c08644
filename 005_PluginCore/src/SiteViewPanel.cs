/*
 * Shows a project selector in a dynamic web view and switches the session to the site the user
 * picks. InitializeView loads and merges site data on the calling thread, then builds the
 * ProjectSelectorView on the UI dispatcher with SelectSite as its callback. OpenPanel later shows
 * that stored selector, so it relies on InitializeView having run first. Picking a site schedules
 * the host window to close, switches the session's site and refreshes the view.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using PluginCore.RPC;

/// <summary>
/// Panel that lets the user choose the site to work in.
/// </summary>
[ComVisible(false)]
public sealed class SiteViewPanel : IServiceHost
{
    /// <summary>
    /// Set only in InitializeView and read by ShowSelector.
    /// </summary>
    private ProjectSelectorView projectSelector;

    protected override void InitializeView()
    {
        WebView webView = GetWindowHost().Services.GetWebView(WindowHost.ClientTarget.Dynamic);
        List<BuildingRecord> siteList = LoadSites();
        UiDispatcher.Invoke(() =>
        {
            string defaultProjectName = GetDefaultProjectName();
            projectSelector = new ProjectSelectorView(webView, SelectSite, siteList, defaultProjectName);
        }, null);
    }

    /// <summary>
    /// Combines the user's sites, project settings and products into one list,
    /// active entries first, then by name.
    /// </summary>
    private List<BuildingRecord> LoadSites()
    {
        List<ViewSite> viewSites = GetSession().GetSiteService().GetSiteControl().GetViewSites();
        List<PluginProjectSetting> settings = GetSession().GetSiteService().GetSettingsControl().GetProjectSettings();
        // Products are only requested when some site offers CalbedexFM; otherwise an empty list is
        // used and no token is sent.
        List<ProductItem> products = viewSites.Any(s => s.Applications.Contains(ViewSiteApplicationTypeEnum.CalbedexFM))
            ? GetSession().GetSiteService().GetProductControl().GetProducts(UserSession2.GetUserToken())
            : new List<ProductItem>();

        // Every view site becomes a record first, so the settings and products below can attach to
        // it by AdminSiteRightsID.
        List<BuildingRecord> records = new List<BuildingRecord>();
        foreach (ViewSite site in viewSites)
        {
            records.Add(new BuildingRecord
            {
                ID = site.ID,
                Name = site.Name,
                Applications = site.Applications,
                AdminSiteRightsID = site.AdminSiteRightsID,
                ProxyUrl = site.ProxyUrl
            });
        }

        if (settings != null)
        {
            foreach (PluginProjectSetting setting in settings)
            {
                // Find returns the first record with the same AdminSiteRightsID, so several
                // settings sharing one site right all attach to the same record.
                BuildingRecord record = records.Find(r => r.AdminSiteRightsID == setting.SiteRightID);
                // With no match a new record is built and added to records, so the setting
                // appears in the list.
                if (record == null)
                {
                    record = new BuildingRecord();
                    record.Name = setting.ProjectName;
                    // A null SiteRightID leaves the record's AdminSiteRightsID unset.
                    if (setting.SiteRightID.HasValue)
                        record.AdminSiteRightsID = setting.SiteRightID.Value;
                    records.Add(record);
                }
                record.Add(setting);
            }
        }

        if (products != null)
        {
            foreach (ProductItem product in products)
            {
                // A product whose SiteUserId matches no record is dropped, because the
                // null-conditional skips Add.
                records.Find(r => r.AdminSiteRightsID == product.SiteUserId)?.Add(product);
            }
        }

        // OrderByDescending on the bool puts active records before inactive ones. For example,
        // active Beta, inactive Alpha and active Alpha sort as active Alpha, active Beta, inactive
        // Alpha.
        return records.OrderByDescending(r => r.IsActive()).ThenBy(r => r.Name).ToList();
    }

    private void SelectSite(BuildingRecord site)
    {
        // ReloadSettings runs before the switch, so the host window is scheduled to close. A null
        // session skips SwitchSite, but the view is still refreshed.
        UiDispatcher.Invoke(() =>
        {
            ReloadSettings();
            GetSession()?.SwitchSite(site);
            RefreshView();
        }, null);
    }

    public override bool IsAvailable()
    {
        // The panel is offered only while credentials exist.
        return PluginEntry.GetCredentials() != null;
    }

    protected override void OpenPanel()
    {
        UiDispatcher.Invoke(ShowSelector, null);
    }

    protected override void ReloadSettings()
    {
        GetWindowHost().ScheduleClose();
    }

    protected override void OnSuspend()
    {
    }

    protected override void OnResume()
    {
    }

    protected override void RegisterDynamicHandler()
    {
        // Registers for the same Dynamic target that InitializeView takes its web view from.
        GetWindowHost().Services.RegisterClient(ProgramContext.GetProgramInfo(), WindowHost.ClientTarget.Dynamic, ProgramContext.GetClientVersion());
    }

    protected override void OnShutdown()
    {
    }

    protected override void OnMessageReceived(string message, CommandCatalog.CommandArgs args, int id)
    {
    }

    protected override void OnDeactivate()
    {
    }

    private void ShowSelector()
    {
        // The host's OnWindowClosed is attached before showing, so the host learns when the
        // selector closes.
        projectSelector.Closed += GetWindowHost().OnWindowClosed;
        GetWindowHost().PushAndShow<ProjectSelectorView>(projectSelector);
    }
}
