/*
 * Exposes web-view commands under the shared object-client namespace. Each command forwards to the
 * ISessionToken held in WebViewSharedCommandsBehaviour.
 */
using System.Runtime.InteropServices;
using System.Windows;

namespace TalbeZa.SharedCommands
{
    [ComVisible(false)]
    public class WebViewSharedCommands:  CommandProvider
    {
        public override string CommandsNamespace => SharedCommands.Invocation.ObjectClientCommands;

        /// <summary>
        /// Must be assigned before any command runs, because every method dereferences it without a
        /// null check.
        /// </summary>
        public ISessionToken WebViewSharedCommandsBehaviour { get; set; }
        public string GetAuth()
        {
            var auth = WebViewSharedCommandsBehaviour.GetToken();
            return auth;
        }

        public int? GetProjectID()
        {
            var projId = WebViewSharedCommandsBehaviour.GetTimeoutSeconds();
            return projId;
        }
        public void CloseProgram()
        {
            WebViewSharedCommandsBehaviour.Invalidate();
        }
        /// <summary>
        /// Passes the new dialog height in pixels straight to Extend.
        /// </summary>
        public void WebViewWindowDialogHeightUpdated(double heightInPixels)
        {
            WebViewSharedCommandsBehaviour.Extend(heightInPixels);
        }
    }
}
