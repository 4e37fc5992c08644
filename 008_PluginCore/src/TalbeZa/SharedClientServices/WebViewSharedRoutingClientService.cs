/*
 * A client service under its own namespace that declares the boxsync and plugins module names as
 * routing constants.
 */
using System.Runtime.InteropServices;

namespace TalbeZa.SharedClientServices
{
    [ComVisible(false)]
    public class WebViewSharedRoutingClientService : ClientServiceBase
    {
        public const string BOXSYNC_MODULE = "boxsync";
        public const string PLUGINS_MODULE = "plugins";
        public override string ClientServiceNamespace => "WebViewSharedRoutingClientService";
    }
}
