/*
 * Shows a project picker in a web view. The constructor points the view at a page under
 * baseAddress and registers commands that let the page list projects and report a choice. Both
 * commands share one ProjectSelectorState, which holds the project list and the selection
 * callback.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TalbeZa.SharedCommands;
using SetupWizard;

[System.Runtime.InteropServices.ComVisible(false)]
public sealed class ProjectSelectorView : ItemBase
{
	[Serializable]
	private sealed class ProjectMapper
	{
		public static readonly ProjectMapper Instance = new ProjectMapper();

		/// <summary>
		/// Created from Instance on the first GetProjects call and reused on later calls.
		/// </summary>
		public static Func<BuildingRecord, WebViewProject> ConvertDelegate;

		internal WebViewProject ToWebViewProject(BuildingRecord project)
		{
			return new WebViewProject
			{
				ID = project.AdminSiteRightsID,
				Name = project.Name,
				IsFavorited = project.dwl(),
				PhotoURL = project.dwn()
			};
		}
	}

	private sealed class ProjectMatcher
	{
		public WebViewProject TargetProject;

		/// <summary>
		/// A record matches a page item when its AdminSiteRightsID equals the item's ID, the same
		/// value that ToWebViewProject writes into ID.
		/// </summary>
		internal bool MatchesTarget(BuildingRecord project)
		{
			return project.AdminSiteRightsID == TargetProject.ID;
		}
	}

	private sealed class ProjectSelectorState
	{
		public List<BuildingRecord> Projects;

		public Action<BuildingRecord> OnProjectSelected;

		internal List<WebViewProject> GetProjects()
		{
			return Projects.Select(ProjectMapper.ConvertDelegate ?? (ProjectMapper.ConvertDelegate = ProjectMapper.Instance.ToWebViewProject)).ToList();
		}

		/// <summary>
		/// Takes the first project with a matching ID; when none matches, the callback receives
		/// null.
		/// </summary>
		internal void SelectProject(WebViewProject project)
		{
			BuildingRecord selected = Projects.FirstOrDefault(new ProjectMatcher
			{
				TargetProject = project
			}.MatchesTarget);
			OnProjectSelected(selected);
		}
	}

	public ProjectSelectorView(WebView webView, Action<BuildingRecord> onProjectSelected, List<BuildingRecord> projects, string baseAddress)
		: base(webView, 800, 950)
	{
		ProjectSelectorState state = new ProjectSelectorState();
		state.Projects = projects;
		state.OnProjectSelected = onProjectSelected;
		// The page address is the plain concatenation of baseAddress, a fixed segment and
		// RelativeSourcePath(), with no separator inserted.
		webView.Source = new Uri(baseAddress + StringTable.cxg(-417562951) + RelativeSourcePath());
		ProjectSelectorCommands projectSelectorCommands = new ProjectSelectorCommands();
		projectSelectorCommands.GetProjectsAction = state.GetProjects;
		projectSelectorCommands.SelectProjectAction = state.SelectProject;
		webView.gks(projectSelectorCommands);
	}

	protected sealed override string RelativeSourcePath()
	{
		return StringTable.cxg(-417562994);
	}

	public override void OnEventRaised(object sender, EventArgs e)
	{
		base.OnEventRaised(sender, e);
	}
}
