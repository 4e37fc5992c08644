/*
 * Client services for a shared web view, both under the same response namespace. The language
 * service sends updates one way by passing its own method info and the language as the argument
 * array. The routing service only holds module name constants.
 */
using System.Runtime.InteropServices;

namespace TalbeZa.SharedClientServices
{
	#region Class definition

	[ComVisible(false)]
	public class WebViewSharedLanguageClientService : ServiceClientBase
	{
		public override string ClientServiceNamespace => "events.response.sideOverlayResponded";

		public void UpdateLanguage(Language language)
		{
			CallOneWay(
				System.Reflection.MethodBase.GetCurrentMethod(),
				new object[] { language }
			);
		}
	}

	[ComVisible(false)]
	public class WebViewSharedRoutingClientService : ServiceClientBase
	{
		public override string ClientServiceNamespace => "events.response.sideOverlayResponded";

		/// <summary>
		/// The boxsync WebView2 module.
		/// </summary>
		public const string BOXSYNC_MODULE = "boxsync";

		/// <summary>
		/// The plugins WebView2 module.
		/// </summary>
		public const string PLUGINS_MODULE = "plugins";
	}
	#endregion
}
