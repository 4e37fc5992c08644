/*
 * Sends page-level notifications through ServiceClientBase.SendNotification: reload, lock and
 * unlock, and a message with its notification type and timeout.
 */
using System;
using System.Reflection;
using System.Runtime.InteropServices;

namespace PluginCore.Shared.Services
{
    [ComVisible(false)]
    public class BaseClientService : ServiceClientBase
    {
        /// <summary>
        /// Subclasses can override this namespace string, and UploadClientService replaces it with
        /// its own.
        /// </summary>
        public override string ClientServiceNamespace => "PluginCore.Shared.Services";

        /// <summary>
        /// Reload the page
        /// </summary>
        public void ReloadPage()
        {
            // Each method passes its own MethodBase plus its arguments in declaration order, so a
            // method's name and parameter list are part of what gets sent.
            SendNotification(MethodBase.GetCurrentMethod(), Array.Empty<object>());
        }

        /// <summary>
        /// Lock the page
        /// </summary>
        public void LockPage()
        {
            SendNotification(MethodBase.GetCurrentMethod(), Array.Empty<object>());
        }

        /// <summary>
        /// Unlock the page
        /// </summary>
        public void UnlockPage()
        {
            SendNotification(MethodBase.GetCurrentMethod(), Array.Empty<object>());
        }

        public void SendMessage(string translatedMessage, CommandCatalog.CommandArgs notificationType, int timeout)
        {
            SendNotification(MethodBase.GetCurrentMethod(), new object[] { translatedMessage, notificationType, timeout });
        }
    }
}
