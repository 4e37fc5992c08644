using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using TalbeZa.SharedCommands;

/// <summary>
/// Web page window in which the user picks the site (project) to work in; opened by
/// SiteSelectorPane.
/// </summary>
[ComVisible(false)]
public sealed class SitePickerWindow : BoxUpload.WebViewWindowBase
{
    public SitePickerWindow(ServiceWebView view, Action<ProjectViewSite> onSelected, List<ProjectViewSite> sites, string baseUrl)
        : base(view, 800, 950)
    {
        view.Source = new Uri(string.Concat(baseUrl, ResourceDecoder.GetString(1125859098), GetContentName()));
        ProjectSelectorCommands commands = new ProjectSelectorCommands();
        // The sites are projected each time the page asks for them, so later changes to the list
        // are seen.
        commands.GetProjectsAction = () => sites.Select(site => new WebViewProject
        {
            ID = site.AdminSiteRightsID,
            Name = site.Name,
            IsFavorited = site.GetIsFavorited(),
            PhotoURL = site.GetPhotoUrl()
        }).ToList();
        // An id that matches no site hands null to the callback.
        commands.SelectProjectAction = selected => onSelected(sites.FirstOrDefault(site => site.AdminSiteRightsID == selected.ID));
        view.TryRegisterService<ProjectSelectorCommands>(commands);
    }

    protected override string GetContentName()
    {
        return ResourceDecoder.GetString(1125859083);
    }
}
