/*
 * Sends a language update to the JavaScript service named by ClientServiceNamespace, handing
 * CallFramework the current method and the language.
 */
using System.Reflection;
using System.Runtime.InteropServices;

namespace TalbeZa.SharedClientServices
{
    [ComVisible(false)]
    public class WebViewSharedLanguageClientService : ClientServiceRoot
    {
        public override string ClientServiceNamespace => "TalbeZa.JSClient.Services.WebView.SharedClientServices.WebViewSharedLanguageClientService";

        public void UpdateLanguage(Language language)
        {
            CallFramework(MethodBase.GetCurrentMethod(), language);
        }
    }
}
