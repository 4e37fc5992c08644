using System;
using PluginCore.Interfaces;
using PluginCore.RPC;
using PluginCore.Shared.Services;

namespace PluginCore.Comments
{
    internal class CommentClientService : BaseClientService
    {
        public override string ClientServiceNamespace => "comment";
    }
}
