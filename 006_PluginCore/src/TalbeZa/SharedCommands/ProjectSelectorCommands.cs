/*
 * Exposes project listing and selection under the "ProjectSelector" namespace by forwarding each
 * call to a delegate that the owner assigns. Both delegates are public fields that start null, so
 * each must be set before its method is called, or that call throws.
 */
namespace TalbeZa.SharedCommands
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.InteropServices;

    [ComVisible(false)]
    public class ProjectSelectorCommands : CommandCollection
    {
        public Func<List<WebViewProject>> GetProjectsAction;
        public Action<WebViewProject> SelectProjectAction;

        public override string CommandsNamespace => "ProjectSelector";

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
