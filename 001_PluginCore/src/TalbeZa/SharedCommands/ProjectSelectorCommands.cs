/*
 * Commands under the projectselector namespace that forward project listing and project choice to
 * GetProjectsAction and SelectProjectAction, which the host must assign before either command is
 * called.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Calbedex.CleanerMode.WebView2;

namespace TalbeZa.SharedCommands
{
	[ComVisible(false)]
	public class ProjectSelectorCommands : CommandProvider
	{
		public Func<List<WebViewProject>> GetProjectsAction;
		public Action<WebViewProject> SelectProjectAction;
		
		#region WebViewCommandBase
		public override string CommandsNamespace => "projectselector";

		public void SelectProject(WebViewProject webViewProject)
		{
			SelectProjectAction(webViewProject);
		}

		public List<WebViewProject> GetProjects()
		{
			return GetProjectsAction();
		}

		#endregion
	}
}
