/*
 * Overrides the base client service's namespace with one fixed string.
 */
using PluginCore.Shared.Services;

namespace PluginCore.Comments
{
    internal class CommentClientService : BaseClientService
    {
        public override string ClientServiceNamespace => "CommentsClientService";
    }
}
