/*
 * Exposes auth, project ID, close and dialog-height commands under the "WebViewSharedCommands"
 * namespace. Each command is forwarded to the IDocumentInfo object held in
 * WebViewSharedCommandsBehaviour.
 */
using System.Runtime.InteropServices;
using PluginCore;

namespace TalbeZa.SharedCommands
{
    [ComVisible(false)]
    public class WebViewSharedCommands : CommandModuleBase
    {
        public override string CommandsNamespace { get { return "WebViewSharedCommands"; } }

        private IDocumentInfo webViewSharedCommandsBehaviour;
        /// <summary>
        /// Must be assigned before any command runs, since every method dereferences it without a
        /// null check.
        /// </summary>
        public IDocumentInfo WebViewSharedCommandsBehaviour { 
            get { return webViewSharedCommandsBehaviour; }
            set {  webViewSharedCommandsBehaviour = value; }       
        }

        public string GetAuth()
        {
            return WebViewSharedCommandsBehaviour.GetAuth();
        }

        /// <summary>
        /// The project ID comes from GetParentId and may be null.
        /// </summary>
        public int? GetProjectID()
        {
            return WebViewSharedCommandsBehaviour.GetParentId();
        }

        public void CloseProgram()
        {
            WebViewSharedCommandsBehaviour.Validate();
        }

        public void WebViewWindowDialogHeightUpdated(double heightInPixels)
        {
            WebViewSharedCommandsBehaviour.SetTolerance(heightInPixels);
        }
    }
}
