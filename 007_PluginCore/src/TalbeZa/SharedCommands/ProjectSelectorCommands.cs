/*
 * Exposes project listing and selection under a fixed command namespace by invoking two public
 * delegates that the owner assigns. Calling either method before its delegate is set throws
 * NullReferenceException.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace TalbeZa.SharedCommands
{
    /// <summary>
    /// Excluded from COM visibility.
    /// </summary>
    [ComVisible(false)]
    public class ProjectSelectorCommands : CommandSource
    {
        public Func<List<WebViewProject>> GetProjectsAction;
        public Action<WebViewProject> SelectProjectAction;

        public override string CommandsNamespace => "WebViewSeachSharedCommands";

        public void SelectProject(WebViewProject webViewProject)
        {
            this.SelectProjectAction(webViewProject);
        }

        public List<WebViewProject> GetProjects()
        {
            return this.GetProjectsAction();
        }
    }
}
