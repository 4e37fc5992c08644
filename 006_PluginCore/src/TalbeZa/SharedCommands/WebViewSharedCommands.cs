/*
 * Forwards auth, project id, program close and dialog height updates from the "WebViewShared"
 * command namespace to a behaviour object set through a property. The behaviour must be assigned
 * before any of the four methods runs, because each one calls it without a null check.
 */
namespace TalbeZa.SharedCommands
{
    using System.Runtime.InteropServices;

    [ComVisible(false)]
    public class WebViewSharedCommands : CommandCollection
    {
        private IWebViewSharedCommandsBehaviour _behaviour;

        public override string CommandsNamespace => "WebViewShared";

        public IWebViewSharedCommandsBehaviour WebViewSharedCommandsBehaviour
        {
            get { return this._behaviour; }
            set { this._behaviour = value; }
        }

        public string GetAuth()
        {
            return WebViewSharedCommandsBehaviour.GetAuth();
        }

        public int? GetProjectID()
        {
            return WebViewSharedCommandsBehaviour.GetProjectID();
        }

        public void CloseProgram()
        {
            WebViewSharedCommandsBehaviour.CloseProgram();
        }

        /// <summary>
        /// The height is passed on exactly as received, with no rounding or range check.
        /// </summary>
        public void WebViewWindowDialogHeightUpdated(double heightInPixels)
        {
            WebViewSharedCommandsBehaviour.WebViewWindowDialogHeightUpdated(heightInPixels);
        }
    }
}
