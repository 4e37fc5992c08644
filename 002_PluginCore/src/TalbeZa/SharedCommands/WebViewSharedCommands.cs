namespace TalbeZa.SharedCommands
{
    using System.Runtime.InteropServices;

    /// <summary>
    /// Represents WebViewCommands class.
    /// </summary>
    [ComVisibleAttribute(false)]
    public class WebViewSharedCommands : CommandModuleBase
    {
        /// <summary>
        /// Must be assigned before any command runs; each method dereferences it without a null
        /// check, so an unset behaviour throws NullReferenceException.
        /// </summary>
        private IProgressReporter webViewSharedCommandsBehaviour;

        /// <inheritdoc/>
        public override string CommandsNamespace => "boxCommands";
        /// <summary>
        /// Gets or sets web view behaviour.
        /// </summary>
        public IProgressReporter WebViewSharedCommandsBehaviour { get => webViewSharedCommandsBehaviour; set => webViewSharedCommandsBehaviour = value; }
        /// <summary>
        /// Gets Auth.
        /// </summary>
        /// <returns>auth.</returns>
        public string GetAuth()
        {
            return WebViewSharedCommandsBehaviour.GetTitle();
        }

        /// <summary>
        /// Gets project id.
        /// </summary>
        /// <returns>project id.</returns>
        public int? GetProjectID()
        {
            // A null index is passed through, so callers must handle a missing project id.
            return WebViewSharedCommandsBehaviour.GetIndex();
        }

        /// <summary>
        /// Closes the program.
        /// </summary>
        public void CloseProgram()
        {
            WebViewSharedCommandsBehaviour.Start();
        }

        /// <summary>
        /// Callback called when the WebView2 wants to update dialog size.
        /// </summary>
        /// <param name="heightInPixels">new height in pixels.</param>
        public void WebViewWindowDialogHeightUpdated(double heightInPixels)
        {
            // The height is forwarded unchanged in pixels; no clamping or conversion happens here.
            WebViewSharedCommandsBehaviour.UpdateProgress(heightInPixels);
        }
    }
}
