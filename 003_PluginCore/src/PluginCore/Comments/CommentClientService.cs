/*
 * Gives the shared base client service the namespace name "comment".
 */
namespace PluginCore.Comments
{
  internal class CommentClientService : PluginCore.Shared.Services.BaseClientService
  {
    public override string ClientServiceNamespace { get => "comment"; }
  }
}
