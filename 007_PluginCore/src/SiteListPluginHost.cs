using System;
using System.Collections.Generic;
using System.Linq;
using PluginCore.RPC;

[System.Runtime.InteropServices.ComVisible(false)]
public sealed class SiteListPlugin : ServiceHost
{
	private ProjectSelectorWindow window;

	protected override void OnLoad()
	{
		DialogContent content = this.den().fad.cvx(Dispatch.DispatchTarget.Dynamic);
		List<ViewSiteState> sites = LoadSites();
		// The window must be built on the UI thread; sites are loaded beforehand on the calling
		// thread.
		UiDispatcher.SendToUi((Action)delegate
		{
			window = new ProjectSelectorWindow(content, OnSiteSelected, sites, __nbd07b058ac5800b778152827());
		}, null);
	}

	public override bool IsAvailable()
	{
		return CadServiceBridge.GetCredentials() != null;
	}

	protected override void OnStart()
	{
		UiDispatcher.SendToUi(ShowWindow, null);
	}

	private void ShowWindow()
	{
		window.Closed += this.den().fat;
		this.den().fao<ProjectSelectorWindow>(window);
	}

	private List<ViewSiteState> LoadSites()
	{
		List<ViewSite> list = this.deh().kgk().hju().gun();
		List<PluginProjectSetting> list2 = this.deh().kgk().hjv().fxd();
		// Product data is fetched only when at least one site carries the CalbedexFM application;
		// otherwise the merge below runs over an empty list.
		List<ProductItem> list3 = ((!list.Any((ViewSite a) => a.Applications.Contains(ViewSiteApplicationTypeEnum.CalbedexFM))) ? new List<ProductItem>() : this.deh().kgk().hjy().ftl(EnvironmentHelper.kft()));
		List<ViewSiteState> list4 = new List<ViewSiteState>();
		foreach (ViewSite item in list)
		{
			list4.Add(new ViewSiteState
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
				// gets a fresh state, but that state is never added to the returned list, so only
				// listed sites are shown.
				ViewSiteState state = list4.Find((ViewSiteState m) => m.AdminSiteRightsID == p.SiteRightID);
				if (state == null)
				{
					state = new ViewSiteState
					{
						Name = p.ProjectName,
						AdminSiteRightsID = p.SiteRightID.Value
					};
				}
				state.ApplyProjectSetting(p);
			}
		}
		if (list3 != null)
		{
			foreach (ProductItem item2 in list3)
			{
				list4.Find((ViewSiteState a) => a.AdminSiteRightsID == item2.SiteUserId)?.ApplyProductItem(item2);
			}
		}
		// Favourites first (true sorts above false when descending), then alphabetical by name
		// within each group.
		return list4.OrderByDescending((ViewSiteState a) => a.GetIsFavorited()).ThenBy((ViewSiteState a) => a.Name).ToList();
	}

	private void OnSiteSelected(ViewSiteState a)
	{
		UiDispatcher.SendToUi((Action)delegate
		{
			// The current connection is closed before the chosen site is opened, all on the UI
			// thread.
			OnStop();
			this.deh()?.khf(a);
			this.deq();
		}, null);
	}

	protected override void OnStop()
	{
		this.den().fam();
	}

	protected override void OnInitialize()
	{
	}

	protected override void OnUnload()
	{
	}

	protected override void __n57bbeb57186e5824565d1c04()
	{
		this.den().fad.cvw(SessionKeys.ekl(), Dispatch.DispatchTarget.Dynamic, SessionKeys.ekk());
	}

	protected override void OnSuspend()
	{
	}

	protected override void __nec04eccc39dcf3fb5c0f0a06(string text, Configuration2.ConfigSection section, int indent)
	{
	}

	protected override void OnShutdown()
	{
	}
}
