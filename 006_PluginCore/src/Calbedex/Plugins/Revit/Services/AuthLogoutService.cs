/*
 * Holds logout-related state as public fields with no logic; Authenticated starts true, the other
 * flags false.
 */
namespace Calbedex.Plugins.Revit.Services
{
  internal sealed class AuthLogoutService
  {
    public string HostName;
    public PluginCore.RPC.ViewSite Site;
    public string UserName;
    public bool Authenticated = true;
    public bool InteractiveLogin;
    public bool Completed;
    public object Error;
  }
}
