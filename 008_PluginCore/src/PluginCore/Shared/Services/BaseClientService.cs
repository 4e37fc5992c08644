/*
 * Client-side page service whose methods each pass their own MethodBase and arguments to the
 * inherited CallAngular, covering page reload, page lock and unlock, and notification messages.
 */
namespace PluginCore.Shared.Services
{
    using System.Reflection;
    using System.Runtime.InteropServices;

    [ComVisible(false)]
    public class BaseClientService : ClientServiceBase
    {
        /// <summary>
        /// Returns this class's fully qualified name as the client service namespace; subclasses
        /// override it with their own.
        /// </summary>
        public override string ClientServiceNamespace => "PluginCore.Shared.Services.BaseClientService";

        public void ReloadPage()
        {
            this.CallAngular(MethodInfo.GetCurrentMethod());
        }

        public void LockPage()
        {
            this.CallAngular(MethodInfo.GetCurrentMethod());
        }

        public void UnlockPage()
        {
            this.CallAngular(MethodInfo.GetCurrentMethod());
        }

        public void SendMessage(string translatedMessage, NotificationKind notificationType, int timeout)
        {
            this.CallAngular(MethodInfo.GetCurrentMethod(), translatedMessage, notificationType, timeout);
        }
    }
}
