/*
 * An RPC client bound to the routing namespace that adds only two module-name constants and no
 * methods of its own.
 */
using System.Runtime.InteropServices;

namespace TalbeZa.SharedClientServices;

[ComVisible(false)]
public class WebViewSharedRoutingClientService : RpcClientBase
{
    public const string BOXSYNC_MODULE = "boxsync";
    public const string PLUGINS_MODULE = "plugins";
        
    public override string ClientServiceNamespace => ClientServiceNamespaces.Routing;
}
