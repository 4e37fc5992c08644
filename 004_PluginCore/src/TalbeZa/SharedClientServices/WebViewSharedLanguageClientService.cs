/*
 * Lets the host push a language change to the web view client under sharedLanguageService, passing
 * the calling method's metadata so the base class can name the client function.
 */
using System.Runtime.InteropServices;
using System.Reflection;

namespace TalbeZa.SharedClientServices
{
    [ComVisible(false)]
    public class WebViewSharedLanguageClientService : ClientServiceBase
    {
        public override string ClientServiceNamespace => "sharedLanguageService";

        public void UpdateLanguage(Language language)
        {
            CallClientServiceClientFunction(MethodBase.GetCurrentMethod(), language);
        }
    }
}
