/*
 * Hosts a web view for choosing a project. The constructor points the view at a page under baseUrl
 * and registers a ProjectSelectorCommands service. That service's two actions connect the page to
 * the given project list and to the selection callback.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using PririLor.Ui;
using TalbeZa.SharedCommands;

/// <summary>
/// Web dialog for choosing a project.
/// </summary>
[ComVisible(false)]
public sealed class SitePickerWindow : BoxUpload.WebViewWindowBase
{
    public SitePickerWindow(ServiceWebView content, Action<ProjectViewSite> onSelected, List<ProjectViewSite> projects, string baseUrl)
        : base(content, 800, 950)
    {
        content.Source = new Uri(string.Concat(baseUrl, ResourceDecoder.GetString(1125859098), GetContentName()));
        ProjectSelectorCommands commands = new ProjectSelectorCommands();
        // The list is mapped anew on every call, so the page sees the contents of projects at
        // request time.
        commands.GetProjectsAction = () => projects.Select(project => new WebViewProject
        {
            ID = project.AdminSiteRightsID,
            Name = project.Name,
            IsFavorited = project.GetIsFavorited(),
            PhotoURL = project.GetPhotoUrl()
        }).ToList();
        // If no project has the selected ID, FirstOrDefault yields null and onSelected receives
        // null.
        commands.SelectProjectAction = selected => onSelected(projects.FirstOrDefault(project => project.AdminSiteRightsID == selected.ID));
        content.RegisterService<ProjectSelectorCommands>(commands);
    }

    protected sealed override string GetContentName()
    {
        return ResourceDecoder.GetString(1125859083);
    }
}
