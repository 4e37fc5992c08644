/*
 * Names the web view's shared routing client service and defines the boxsync and plugins module
 * names used for routing.
 */
using System.Runtime.InteropServices;

namespace TalbeZa.SharedClientServices
{
    [ComVisible(false)]
    public class WebViewSharedRoutingClientService : ClientServiceBase
    {
        public const string BOXSYNC_MODULE = "boxsync";
        public const string PLUGINS_MODULE = "plugins";

        public override string ClientServiceNamespace => "sharedRoutingService";
    }
}
