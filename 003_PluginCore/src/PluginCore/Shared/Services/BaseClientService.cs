/*
 * Client service whose methods each forward their own call to the app. Each passes
 * MethodBase.GetCurrentMethod(), so the method's own metadata identifies the target, followed by
 * its arguments in declaration order.
 */
using System.Reflection;
using System.Runtime.InteropServices;

namespace PluginCore.Shared.Services
{
  [ComVisible(false)]
  public class BaseClientService : ClientServiceRoot
  {
    public override string ClientServiceNamespace
    {
      get
      {
        return "CalbedexFM";
      }
    }

    public void ReloadPage()
    {
      this.CallMethodInApp(MethodBase.GetCurrentMethod());
    }

    public void LockPage()
    {
      this.CallMethodInApp(MethodBase.GetCurrentMethod());
    }

    public void UnlockPage()
    {
      this.CallMethodInApp(MethodBase.GetCurrentMethod());
    }

    /// <summary>
    /// The message, type and timeout are passed along unchanged. This method does no translation or
    /// range check.
    /// </summary>
    public void SendMessage(string translatedMessage, NotificationType notificationType, int timeout)
    {
      base.CallMethodInApp(MethodBase.GetCurrentMethod(), translatedMessage, notificationType, timeout);
    }
  }
}
