/*
 * Serves the app.webViewSharedCommands namespace by forwarding each call to the IProgressReporter
 * assigned through WebViewSharedCommandsBehaviour. GetAuth returns GetLabel, GetProjectID returns
 * GetCount, CloseProgram calls Reset, and the dialog height goes to SetProgress. The reporter must
 * be assigned first or calls throw NullReferenceException.
 */
using System.Runtime.InteropServices;

namespace TalbeZa.SharedCommands
{
    [ComVisible(false)]
    public class WebViewSharedCommands : CommandModuleBase
    {
        private IProgressReporter _WebViewSharedCommandsBehaviour;

        public override string CommandsNamespace => "app.webViewSharedCommands";

        public IProgressReporter WebViewSharedCommandsBehaviour { get => _WebViewSharedCommandsBehaviour; set => _WebViewSharedCommandsBehaviour = value; }

        public string GetAuth()
        {
            return WebViewSharedCommandsBehaviour.GetLabel();
        }

        public int? GetProjectID()
        {
            return WebViewSharedCommandsBehaviour.GetCount();
        }

        public void CloseProgram()
        {
            WebViewSharedCommandsBehaviour.Reset();
        }

        public void WebViewWindowDialogHeightUpdated(double heightInPixels)
        {
            WebViewSharedCommandsBehaviour.SetProgress(heightInPixels);
        }
    }
}
