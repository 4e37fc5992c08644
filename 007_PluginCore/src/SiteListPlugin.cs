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
		return AuthSession.jzq() != null;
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
public struct StringPair
{
	public string First;

	public string Second;

	public StringPair(string first, string second)
	{
		this.First = first;
		this.Second = second;
	}
}
internal sealed class LabelHolder : IAuthTokenStore
{
	private string token;

	[System.Runtime.CompilerServices.SpecialName]
	public string GetToken()
	{
		return token;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetToken(string a)
	{
		token = a;
	}
}
internal sealed class NameFormatter
{
	public string FormatForDisplay(string a)
	{
		return LowerFirstLetter(a);
	}

	public string FormatForUrl(string a)
	{
		return LowerFirstLetter(a);
	}

	public string FormatForStorage(string a)
	{
		return LowerFirstLetter(a);
	}

	public string FormatForExport(string a)
	{
		return LowerFirstLetter(a);
	}

	public static string LowerFirstLetter(string s)
	{
		if (string.IsNullOrEmpty(s))
		{
			return s;
		}
		// Leaves acronym-style text alone: "URLPath" stays as is, while "Name" becomes "name". A
		// single character is returned unchanged.
		if (s.Length > 1 && !char.IsUpper(s, 1))
		{
			return s.Substring(0, 1).ToLower() + s.Substring(1);
		}
		return s;
	}
}
[System.Runtime.InteropServices.ComVisible(false)]
public sealed class IdRegistry
{
	private Dictionary<int, int> ids = new Dictionary<int, int>();

	private int nextId = 1;

	public int GetCount()
	{
		return ids.Count;
	}

	public int GetMaxId()
	{
		// Max throws on an empty registry.
		return ids.Values.Max((int i) => i & 0xFFFFFF);
	}

	public bool TryGetId(int id, out int count, bool includeRefCount)
	{
		if (!ids.TryGetValue(id, out count))
		{
			return false;
		}
		if (!includeRefCount)
		{
			// Strips the high byte so only the 24-bit id is returned.
			count &= 0xFFFFFF;
		}
		return true;
	}

	public int GetOrAddId(int id, bool includeRefCount)
	{
		if (!ids.ContainsKey(id))
		{
			int num = 0;
			// Low 24 bits hold the assigned id and the high 8 bits a count, which starts at zero;
			// e.g. the third new key stores 3.
			ids[id] = (nextId & 0xFFFFFF) | (num << 24);
			nextId++;
		}
		if (!includeRefCount)
		{
			return ids[id] & 0xFFFFFF;
		}
		return ids[id];
	}
}
[AttributeUsage(AttributeTargets.Parameter)]
public sealed class ParameterNameAttribute : System.Attribute
{
	private readonly string name;

	[ReadOnlyMetadata]
	public string ParameterName => name;

	public ParameterNameAttribute([ParameterSource] string name)
	{
		this.name = name;
	}
}
