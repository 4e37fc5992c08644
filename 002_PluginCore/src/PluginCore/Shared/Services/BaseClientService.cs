/*
 * Client-side service proxy whose methods forward page reload, lock, unlock and message calls
 * under the "BaseClientService" namespace. Each method passes its own method identity and its
 * arguments to CallOneWay and uses no result.
 */
using System;
using System.Reflection;
using PluginCore.Shared.Models;

namespace PluginCore.Shared.Services
{
    [System.Runtime.InteropServices.ComVisible(false)]
    public class BaseClientService : ServiceClientBase
    {
        public override string ClientServiceNamespace => "BaseClientService";

        public void ReloadPage()
        {
            CallOneWay(MethodBase.GetCurrentMethod(), Array.Empty<object>());
        }

        public void LockPage()
        {
            CallOneWay(MethodBase.GetCurrentMethod(), Array.Empty<object>());
        }

        public void UnlockPage()
        {
            CallOneWay(MethodBase.GetCurrentMethod(), Array.Empty<object>());
        }

        public void SendMessage(string translatedMessage, MessageNotifier.MessageKind notificationType, int timeout)
        {
            // Arguments are packed in parameter order, so this array must stay in step with the
            // method signature.
            CallOneWay(MethodBase.GetCurrentMethod(), new object[] { translatedMessage, notificationType, timeout });
        }
    }
}
