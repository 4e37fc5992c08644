/*
 * Lets the signed-in user choose a site and switches the session to it. ChangeProject creates the
 * command when there is a connected session and runs it; BindServices creates a dynamic window
 * host, RegisterCommands gathers the sites and builds the picker window on the marshaled thread,
 * and OnStart shows that window. Picking a site closes the top window, changes the session's site
 * and stops the command.
 */
using System;
using System.Collections.Generic;
using System.Linq;

[System.Runtime.InteropServices.ComVisible(false)]
public sealed class SiteSelectorPane : SessionCommandBase
{
    /// <summary>
    /// Built in RegisterCommands; ShowWindow relies on it being set.
    /// </summary>
    private SitePickerWindow pickerWindow;

    /// <summary>
    /// Opens the site picker for the logged-in user (the Change Project command, and callers that
    /// need a site before they can go on). Nothing opens when there is no connected session.
    /// </summary>
    public static void ChangeProject()
    {
        Create<SiteSelectorPane>(new object[0])?.Run();
    }

    protected override void RegisterCommands()
    {
        var instance = this;
        // Uses the dynamic-mode host, the mode BindServices creates.
        var eResourceLocale = this.GetCommandHost().resolver.GetHost(ModalWindowManager.LoadMode.Dynamic);
        // Sites are fetched before marshaling, so the window construction only receives the
        // finished list.
        var sites = this.GetSites();
        ThreadMarshal.SendSync(() =>
        {
            instance.pickerWindow = new SitePickerWindow(eResourceLocale, instance.SelectSite, sites, instance.GetSessionKey());
        }, null);
    }

    private List<ProjectViewSite> GetSites()
    {
        // Three sources are merged: the service's sites, the export request's project settings
        // and, when needed, products.
        var viewSiteList = this.GetSession().GetClient().GetService().GetSites();
        var projectSettings = this.GetSession().GetClient().GetExportRequest().GetProjectSettings();
        // Products are fetched only when at least one site lists the CalbedexFM application;
        // otherwise an empty list stands in and the product pass does nothing.
        Func<PluginCore.RPC.ViewSite, bool> hasFmApplication = e => e.Applications.Contains(PluginCore.RPC.ViewSiteApplicationTypeEnum.CalbedexFM);

        var productItemList = Enumerable.Any(viewSiteList, hasFmApplication) ? this.GetSession().GetClient().GetRequest().GetProducts(AppSession.GetTokenValue()) : new List<PluginCore.RPC.ProductItem>();
        var uploadItemList = new List<ProjectViewSite>();
        // Each service site becomes a ProjectViewSite copying id, name, applications, rights id
        // and proxy URL.
        foreach (var viewSite in viewSiteList)
            uploadItemList.Add(new ProjectViewSite()
            {
                ID = viewSite.ID,
                Name = viewSite.Name,
                Applications = viewSite.Applications,
                AdminSiteRightsID = viewSite.AdminSiteRightsID,
                ProxyUrl = viewSite.ProxyUrl
            });
        // Settings are matched to sites by AdminSiteRightsID; a setting with no matching site gets
        // a new entry named after its project, added to uploadItemList.
        if (projectSettings != null)
        {
            foreach (var pluginProjectSetting in projectSettings)
            {
                var pluginProjectSettingClref = pluginProjectSetting;
                // Find returns the first site with the same rights id, so when several share one
                // only the first gets the setting; a second setting for the same unmatched rights
                // id reuses the entry made for the first.
                var uploadItem = uploadItemList.Find(e => e.AdminSiteRightsID == pluginProjectSettingClref.SiteRightID);
                if (uploadItem == null)
                {
                    uploadItem = new ProjectViewSite();
                    uploadItem.Name = pluginProjectSettingClref.ProjectName;
                    // A null SiteRightID leaves the entry's AdminSiteRightsID unset.
                    if (pluginProjectSettingClref.SiteRightID.HasValue)
                        uploadItem.AdminSiteRightsID = pluginProjectSettingClref.SiteRightID.Value;
                    uploadItemList.Add(uploadItem);
                }

                // Applied to matched and newly created entries alike.
                uploadItem.ApplySetting(pluginProjectSettingClref);
            }
        }

        if (productItemList != null)
        {
            foreach (var productItem in productItemList)
            {
                var productItemClref = productItem;
                // Products match on the product's SiteUserId against the site's AdminSiteRightsID;
                // a product with no matching site is skipped by the null-conditional call.
                Predicate<ProjectViewSite> matchesProduct = (e => { return e.AdminSiteRightsID == productItemClref.SiteUserId; });
                uploadItemList.Find(matchesProduct)?.ApplyProduct(productItemClref);
            }
        }

        // Favorites come first, then each group is ordered by name: favorited B and C with plain A
        // gives B, C, A.
        return Enumerable.ToList<ProjectViewSite>(Enumerable.ThenBy<ProjectViewSite, string>(Enumerable.OrderByDescending<ProjectViewSite, bool>(uploadItemList, a => a.GetIsFavorited()), a => a.Name));
    }

    /// <summary>
    /// Callback handed to the picker window; the work runs through ThreadMarshal so closing the
    /// window, changing the site and stopping happen in that order, and the site changes only if a
    /// session exists.
    /// </summary>
    private void SelectSite(ProjectViewSite a)
    {
        var instance = this;
        ThreadMarshal.SendSync((() =>
        {
            instance.OnSessionStopping();
            instance.GetSession()?.ChangeSite(a);
            instance.Stop();
        }), null);
    }

    public override bool ShouldStart()
    {
        // Start is allowed only when the service bridge returns credentials.
        return CadServiceBridge.GetCredentials() != null;
    }

    protected override void OnStart()
    {
        // Shown synchronously on the marshaled thread, as the window was built.
        ThreadMarshal.SendSync(new Action(this.ShowWindow), null);
    }

    protected override void OnSessionStopping()
    {
        // Closes the host's top window, which SelectSite does before changing the site.
        this.GetCommandHost().CloseTopWindow();
    }

    protected override void OnReady()
    {
    }

    protected override void InitializeState()
    {
    }

    protected override void BindServices()
    {
        this.GetCommandHost().resolver.CreateHost(CadProgramRegistry.GetProgramInfo(), ModalWindowManager.LoadMode.Dynamic, CadProgramRegistry.GetUserName());
    }

    protected override void RegisterHandlers()
    {
    }

    protected override void HandleCommand(string command, MessageNotifier.MessageKind kind, int code)
    {
    }

    protected override void OnDetach()
    {
    }

    private void ShowWindow()
    {
        // Hooking Closed lets the command host react when the user closes the picker.
        this.pickerWindow.Closed += new EventHandler(this.GetCommandHost().OnClosed);
        this.GetCommandHost().PushAndShow<SitePickerWindow>(this.pickerWindow);
    }
}
