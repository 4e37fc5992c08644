using TalbeZa.Properties;
using Newtonsoft.Json;
using PluginCore.RPC;
using System;
using System.Collections.Generic;

namespace TalbeZa.SharedCommands
{
    /// <summary>
    /// ComVisible(false) keeps this type out of COM export. Both delegate fields must be assigned
    /// before the page calls in, because invoking an unassigned delegate throws
    /// NullReferenceException.
    /// </summary>
    [System.Runtime.InteropServices.ComVisibleAttribute(false)]
    public class ProjectSelectorCommands : CommandModuleBase
    {

        public Func<List<WebViewProject>> GetProjectsAction;
        public Action<WebViewProject> SelectProjectAction;

        /// <summary>
        /// nameof ties this string to the class name, so renaming the class changes it.
        /// </summary>
        public override string CommandsNamespace => nameof(ProjectSelectorCommands);

        public void SelectProject(WebViewProject webViewProject)
        {
            SelectProjectAction(webViewProject);
        }

        public List<WebViewProject> GetProjects()
        {
            return GetProjectsAction();
        }

    }
}
