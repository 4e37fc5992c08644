using System.Runtime.InteropServices;

namespace TalbeZa.SharedCommands
{
    [ComVisible(false)]
    public class WebViewSharedCommands : CommandSource
    {
        public override string CommandsNamespace => "WebViewSharedCommands";

        /// <summary>
        /// Must be assigned before any command runs, because each method dereferences it directly.
        /// </summary>
        private IDocumentInfo _webViewSharedCommandsBehaviour;

        /// <summary>
        /// Inject a concrete webview behaviour
        /// </summary>
        public IDocumentInfo WebViewSharedCommandsBehaviour { get => _webViewSharedCommandsBehaviour; set => _webViewSharedCommandsBehaviour = value; }

        /// <summary>
        /// Each command maps to a differently named behaviour member. GetAuth returns the title,
        /// GetProjectID the identifier, CloseProgram calls Refresh, and height updates go to
        /// SetScale.
        /// </summary>
        public string GetAuth()
        {
            return WebViewSharedCommandsBehaviour.GetTitle();
        }

        public int? GetProjectID()
        {
            return WebViewSharedCommandsBehaviour.GetIdentifier();
        }

        public void CloseProgram()
        {
            WebViewSharedCommandsBehaviour.Refresh();
        }

        /// <summary>
        /// Passes the pixel height straight through, with no conversion.
        /// </summary>
        public void WebViewWindowDialogHeightUpdated(double heightInPixels)
        {
            this.WebViewSharedCommandsBehaviour.SetScale(heightInPixels);
        }
    }
}
