using System;
using System.Collections.Generic;
using System.Linq;
using PluginCore.RPC;

[System.Runtime.InteropServices.ComVisible(false)]
public sealed class SiteListPlugin : SessionCommandBase
{
	private SitePickerWindow window;

	protected override void RegisterCommands()
	{
		ServiceWebView content = this.GetCommandHost().resolver.GetHost(ModalWindowManager.LoadMode.Dynamic);
		List<ProjectViewSite> sites = LoadSites();
		// The window must be built on the UI thread; sites are loaded beforehand on the calling
		// thread.
		ThreadMarshal.SendSync((Action)delegate
		{
			window = new SitePickerWindow(content, OnSiteSelected, sites, GetSessionKey());
		}, null);
	}

	public override bool ShouldStart()
	{
		return CadServiceBridge.GetCredentials() != null;
	}

	protected override void OnStart()
	{
		ThreadMarshal.SendSync(ShowWindow, null);
	}

	private void ShowWindow()
	{
		window.Closed += this.GetCommandHost().OnClosed;
		this.GetCommandHost().PushAndShow<SitePickerWindow>(window);
	}

	private List<ProjectViewSite> LoadSites()
	{
		List<ViewSite> list = this.GetSession().GetClient().GetService().GetSites();
		List<PluginProjectSetting> list2 = this.GetSession().GetClient().GetExportRequest().GetProjectSettings();
		// Product data is fetched only when at least one site carries the CalbedexFM application;
		// otherwise the merge below runs over an empty list.
		List<ProductItem> list3 = ((!list.Any((ViewSite a) => a.Applications.Contains(ViewSiteApplicationTypeEnum.CalbedexFM))) ? new List<ProductItem>() : this.GetSession().GetClient().GetRequest().GetProducts(AppSession.GetTokenValue()));
		List<ProjectViewSite> list4 = new List<ProjectViewSite>();
		foreach (ViewSite item in list)
		{
			list4.Add(new ProjectViewSite
			{
				ID = item.ID,
				Name = item.Name,
				Applications = item.Applications,
				AdminSiteRightsID = item.AdminSiteRightsID,
				ProxyUrl = item.ProxyUrl
			});
		}
		if (list2 != null)
		{
			foreach (PluginProjectSetting p in list2)
			{
				// Settings are matched to sites by site-rights id; a setting with no matching site
				// gets a fresh state named after its project, added to the returned list (a null
				// site-rights id leaves its AdminSiteRightsID at 0).
				ProjectViewSite state = list4.Find((ProjectViewSite m) => m.AdminSiteRightsID == p.SiteRightID);
				if (state == null)
				{
					state = new ProjectViewSite
					{
						Name = p.ProjectName,
						AdminSiteRightsID = p.SiteRightID.GetValueOrDefault()
					};
					list4.Add(state);
				}
				state.ApplySetting(p);
			}
		}
		if (list3 != null)
		{
			foreach (ProductItem item2 in list3)
			{
				list4.Find((ProjectViewSite a) => a.AdminSiteRightsID == item2.SiteUserId)?.ApplyProduct(item2);
			}
		}
		// Favourites first (true sorts above false when descending), then alphabetical by name
		// within each group.
		return list4.OrderByDescending((ProjectViewSite a) => a.GetIsFavorited()).ThenBy((ProjectViewSite a) => a.Name).ToList();
	}

	private void OnSiteSelected(ProjectViewSite a)
	{
		ThreadMarshal.SendSync((Action)delegate
		{
			// The current connection is closed before the chosen site is opened, all on the UI
			// thread.
			OnSessionStopping();
			this.GetSession()?.ChangeSite(a);
			this.Stop();
		}, null);
	}

	protected override void OnSessionStopping()
	{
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

	protected override void HandleCommand(string text, MessageNotifier.MessageKind section, int indent)
	{
	}

	protected override void OnDetach()
	{
	}
}
