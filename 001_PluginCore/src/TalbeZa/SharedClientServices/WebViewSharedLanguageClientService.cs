/*
 * Client service under the boxshared namespace; UpdateLanguage hands its own MethodBase and the
 * language to FinishedCallableCommand from ClientServiceBase.
 */
using System.Reflection;
using System.Runtime.InteropServices;
using Calbedex.CleanerMode.WebView2;

namespace TalbeZa.SharedClientServices
{
	[ComVisible(false)]
	public class WebViewSharedLanguageClientService : ClientServiceBase
	{
		public override string ClientServiceNamespace =>"boxshared";
		public void UpdateLanguage(Language language) {
			 FinishedCallableCommand(MethodBase.GetCurrentMethod(), new object[] { language });
		}
	}
}
