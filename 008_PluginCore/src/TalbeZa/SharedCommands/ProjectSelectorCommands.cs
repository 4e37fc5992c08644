/*
 * Exposes project listing and selection under the "ProjectSelector" namespace by invoking
 * delegates that the caller assigns from outside.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using PluginCore;

namespace TalbeZa.SharedCommands
{
    [ComVisible(false)]
    public class ProjectSelectorCommands : CommandModuleBase
    {
        public override string CommandsNamespace { get { return "ProjectSelector"; } }

        public Func<List<WebViewProject>> GetProjectsAction;
        public Action<WebViewProject> SelectProjectAction;

        public void SelectProject(WebViewProject webViewProject)
        {
            // Both delegates must be set before use, because an unset delegate makes the call
            // throw NullReferenceException.
            SelectProjectAction(webViewProject);
        }

        public List<WebViewProject> GetProjects()
        {
            return GetProjectsAction();
        }   
    }
}
