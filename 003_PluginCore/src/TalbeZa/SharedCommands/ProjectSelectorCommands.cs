/*
 * Lets the web client list projects and choose one, forwarding each call to a delegate the host
 * must assign beforehand; an unset delegate throws NullReferenceException.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace TalbeZa.SharedCommands
{
   [ComVisible(false)]
   public class ProjectSelectorCommands : PluginCommandBase
   {
      public override string CommandsNamespace => "TalbeZa.JSClient.Services.WebView.SharedCommands.ProjectSelectorCommands";

      public Action<WebViewProject> SelectProjectAction;

      public Func<List<WebViewProject>> GetProjectsAction;
      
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
