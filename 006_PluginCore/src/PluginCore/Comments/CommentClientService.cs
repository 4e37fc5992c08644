/*
 * Supplies "Comments" as the namespace string that BaseClientService has its subclasses override.
 */
using PluginCore.Shared.Services;

namespace PluginCore.Comments
{
    internal class CommentClientService : BaseClientService
    {
        public override string ClientServiceNamespace
        {
            get { return "Comments"; }
        }
    }
}
