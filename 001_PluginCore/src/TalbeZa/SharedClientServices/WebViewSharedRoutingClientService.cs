/*
 * Client service whose namespace is webviewshared; it adds only two module name constants and no
 * methods.
 */
using System.Runtime.InteropServices;
using Calbedex.CleanerMode.WebView2;

namespace TalbeZa.SharedClientServices
{
	[ComVisible(false)]
	public class WebViewSharedRoutingClientService : ClientServiceBase
	{
		public const string BOXSYNC_MODULE = "boxsync";
		public const string PLUGINS_MODULE = "plugins";
		public override string ClientServiceNamespace =>"webviewshared";
	}
}
