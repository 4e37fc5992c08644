/*
 * Gives BaseClientService the namespace name "CommentClientService" for comment client calls.
 */
using PluginCore.Shared.Services;

namespace PluginCore.Comments
{
    internal class CommentClientService : BaseClientService
    {
        public override string ClientServiceNamespace => "CommentClientService";        
    }
}
