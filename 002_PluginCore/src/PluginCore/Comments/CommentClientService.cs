namespace PluginCore.Comments
{
    using PluginCore;
    using PluginCore.Shared.Services;

    /// <summary>
    ///  Comment client service.
    /// </summary>
    internal class CommentClientService : BaseClientService
    {
        /// <summary>
        /// Gets the Client Services namespace.
        /// </summary>
        public override string ClientServiceNamespace => "commentService";
    }
}
