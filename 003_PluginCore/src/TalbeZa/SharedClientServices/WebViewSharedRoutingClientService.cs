/*
 * Names the web-view routing client service and defines two module name constants; it adds no
 * calls of its own.
 */
using System.Runtime.InteropServices;

namespace TalbeZa.SharedClientServices
{
   [ComVisible(false)]
      public class WebViewSharedRoutingClientService : ClientServiceRoot
   {
      public override string ClientServiceNamespace => "TalbeZa.JSClient.Services.WebView.SharedClientServices.WebViewSharedRoutingClientService";

      public const string BOXSYNC_MODULE = "boxsync";
      public const string PLUGINS_MODULE = "plugins";
   }
}
