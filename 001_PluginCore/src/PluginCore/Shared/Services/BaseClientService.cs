/*
 * Client service in the "Shared" namespace whose methods each forward a call to the web side
 * through CallWeb, passing their own method info and an argument array.
 */
using System;
using System.Reflection;
using System.Runtime.InteropServices;

namespace PluginCore.Shared.Services
{
  [ComVisible(false)]
  public class BaseClientService : ClientServiceBase
  {
    public override string ClientServiceNamespace => "Shared";

    public void ReloadPage()
    {
      this.CallWeb(MethodBase.GetCurrentMethod(), Array.Empty<object>());
    }

    public void LockPage()
    {
      this.CallWeb(MethodBase.GetCurrentMethod(), Array.Empty<object>());
    }

    public void UnlockPage()
    {
      this.CallWeb(MethodBase.GetCurrentMethod(), Array.Empty<object>());
    }

    /// <summary>
    /// The message, level and timeout go into the array in the same order as the parameters.
    /// </summary>
    public void SendMessage(string translatedMessage, MessageLevel notificationType, int timeout)
    {
      this.CallWeb(MethodBase.GetCurrentMethod(), new object[] { translatedMessage, notificationType, timeout });
    }
  }
}
