/*
 * Serves the app.projectSelector namespace through two delegates the caller assigns. GetProjects
 * invokes GetProjectsAction, and SelectProject passes its argument to SelectProjectAction; either
 * call throws NullReferenceException if its delegate is unset.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace TalbeZa.SharedCommands
{
    [ComVisible(false)]
    public class ProjectSelectorCommands : CommandModuleBase
    {
        public override string CommandsNamespace => "app.projectSelector";

        public void SelectProject(WebViewProject webViewProject)
        {
            SelectProjectAction(webViewProject);
        }

        public List<WebViewProject> GetProjects()
        {
            return GetProjectsAction();
        }

        public Func<List<WebViewProject>> GetProjectsAction;
        public Action<WebViewProject> SelectProjectAction;
    }
}
