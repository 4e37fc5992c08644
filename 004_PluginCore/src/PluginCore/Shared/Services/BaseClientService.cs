using System.Reflection;

namespace PluginCore.Shared.Services
{
    [System.Runtime.InteropServices.ComVisibleAttribute(false)]
    public class BaseClientService : ClientServiceBase
    {
        /// <summary>
        /// Namespace under which the client functions below are addressed. Subclasses override it.
        /// </summary>
        public override string ClientServiceNamespace
        {
            get { return "Base.ClientService"; }
        }

        /// <summary>
        /// Reload page
        /// * UI Client function *
        /// </summary>
        public void ReloadPage()
        {
            // Each call hands Get its own MethodBase plus arguments, so method names and parameter
            // order here must match what Get expects.
            Get(MethodBase.GetCurrentMethod());
        }

        /// <summary>
        /// Lock page
        /// * UI Client function *
        /// </summary>
        public void LockPage()
        {
            Get(MethodBase.GetCurrentMethod());
        }

        /// <summary>
        /// Unlock page
        /// * UI Client function *
        /// </summary>
        public void UnlockPage()
        {
            Get(MethodBase.GetCurrentMethod());
        }

        /// <summary>
        /// Arguments follow the method in declaration order: message, notification type, timeout.
        /// </summary>
        public void SendMessage(string translatedMessage, NotificationType notificationType, int timeout)
        {
            Get(MethodBase.GetCurrentMethod(), translatedMessage, notificationType, timeout);
        }
    }
}
