/*
 * Client service identified by the namespace string WebViewSharedRoutingClientService; besides
 * that override, it only defines two module-name constants, boxsync and plugins.
 */
using System.Runtime.InteropServices;

// ReSharper disable InconsistentNaming

namespace TalbeZa.SharedClientServices
{
    [ComVisible(false)]
    public class WebViewSharedRoutingClientService : ServiceClientBase
    {
        #region

        public const string BOXSYNC_MODULE = "boxsync";

        public const string PLUGINS_MODULE = "plugins"; 
      
        #endregion

        public override string ClientServiceNamespace
        {
            get { return "WebViewSharedRoutingClientService"; }
        }
    }
}
