/*
 * Forwards a language change to the web view by dispatching this method, with the language as its
 * one argument, under its namespace.
 */
using System.Reflection;
using System.Runtime.InteropServices;

namespace TalbeZa.SharedClientServices
{
    [ComVisible(false)]
    public class WebViewSharedLanguageClientService : ClientServiceBase
    {
        public override string ClientServiceNamespace => "WebViewSharedLanguageClientService";

        public void UpdateLanguage(Language language) => DispatchFunctionCall(MethodBase.GetCurrentMethod(), new object[]{ language });
    }
}
