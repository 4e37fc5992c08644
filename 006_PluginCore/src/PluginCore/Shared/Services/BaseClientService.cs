/*
 * Client service whose methods each hand the current method and its arguments to CallClient, under
 * the upload client namespace.
 */
using System.Reflection;
using System.Runtime.InteropServices;
using PluginCore.Upload.RPC.ClientServices;

namespace PluginCore.Shared.Services;

[ComVisible(false)]
public class BaseClientService : AbstractClientService
{
    public override string ClientServiceNamespace => UploadClientService.Namespace;

    public void ReloadPage()
    {
        // The method passed is this one, so renaming it changes what CallClient receives.
        CallClient(MethodBase.GetCurrentMethod());
    }

    public void LockPage()
    {
        CallClient(MethodBase.GetCurrentMethod());
    }

    public void UnlockPage()
    {
        CallClient(MethodBase.GetCurrentMethod());
    }

    public void SendMessage(string translatedMessage, NotificationTypeEnum notificationType, int timeout)
    {
        CallClient(MethodBase.GetCurrentMethod(), translatedMessage, notificationType, timeout);
    }
}
