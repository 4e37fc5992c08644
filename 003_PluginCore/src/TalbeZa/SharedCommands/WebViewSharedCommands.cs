/*
 * Exposes commands under the "WebViewSharedCommands" namespace, each delegating to the
 * IStatusReporter held in WebViewSharedCommandsBehaviour. That property must be assigned before
 * any command runs, since no method checks it for null.
 */
using System.Runtime.InteropServices;

namespace TalbeZa.SharedCommands
{
  [ComVisible(false)]
  public class WebViewSharedCommands : PluginCommandBase
  {
    public override string CommandsNamespace { get => "WebViewSharedCommands"; }
    IStatusReporter _WebViewSharedCommandsBehaviour;

    public IStatusReporter WebViewSharedCommandsBehaviour
    {
      get { return _WebViewSharedCommandsBehaviour; }
      set { _WebViewSharedCommandsBehaviour = value; }
    }

    public string GetAuth()
    {
       return WebViewSharedCommandsBehaviour.GetStatusText();
    }

    public int? GetProjectID()
    {
      return WebViewSharedCommandsBehaviour.GetErrorCode();
    }

    public void CloseProgram()
    {
      WebViewSharedCommandsBehaviour.ClearStatus();
    }

    public void WebViewWindowDialogHeightUpdated(double heightInPixels)
    {
      // Passes the new dialog height in pixels on to the reporter as its progress value.
      WebViewSharedCommandsBehaviour.SetProgress(heightInPixels);
    }
  }
}
