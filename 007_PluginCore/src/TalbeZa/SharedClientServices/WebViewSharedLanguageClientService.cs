/*
 * An RPC client in the language namespace; UpdateLanguage passes its own MethodBase and the given
 * language to Notify.
 */
using System.Reflection;
using System.Runtime.InteropServices;

namespace TalbeZa.SharedClientServices;

[ComVisible(false)]
public class WebViewSharedLanguageClientService : RpcClientBase
{
    public override string ClientServiceNamespace => ClientServiceNamespaces.Language;
    
    public void UpdateLanguage(Language language)
    {
        Notify(MethodBase.GetCurrentMethod(), new object[] { language });
    }
}
