/*
 * Ties the client-side comment service to the same shared namespace that CommentServiceCommands
 * serves.
 */
using PluginCore.Shared.Services;

namespace PluginCore.Comments
{
    internal class CommentClientService : BaseClientService
    {
        public override string ClientServiceNamespace => SharedCommands.Invocation.CommentServiceCommands;
    }
}
