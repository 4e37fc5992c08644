/*
 * Routes comment commands from a caller to the comments host module or to an ICommentsCommand
 * implementation, adding no logic beyond one permission check. CommentClientService supplies only
 * a namespace string. CommentServiceCommands keeps both collaborators from construction and
 * forwards each call: opening a page, starting a session, showing the panel, and reading or
 * setting the selected file and location model.
 */
using PluginCore.Comments;
using PluginCore.Interfaces;
using PluginCore.RPC;
using PluginCore.Shared.Services;
using System;

namespace PluginCore.Comments
{
    class CommentClientService : BaseClientService
    {
        /// <summary>
        /// The namespace is the type name through nameof, so renaming the class changes the string
        /// that callers must use.
        /// </summary>
        public override string ClientServiceNamespace => nameof(CommentClientService);
    } 

    internal class CommentServiceCommands : AbstractServiceCommand, ICommentService
    {
        private readonly CommentsModuleBase _host;
        internal ICommentsCommand CommentCommands;
        /// <summary>
        /// The host is handed to the base class as well as kept in _host.
        /// </summary>
        internal CommentServiceCommands(ICommentsCommand commands, CommentsModuleBase host) : base(host)
        {
            CommentCommands = commands;
            _host = host;
        }

        public override string CommandsNamespace => nameof(CommentServiceCommands);

        public void BoxCommentShow(int commentID)
        {
            _host.ScheduleOpenPage(commentID);
        }
        [Obsolete("Kept only for backwards compapility. Used in Revit 5.4, Navisworks 1.6, and Tekla 1.5 (and versions below)")]
        public void BoxCommentChangeProject()
        {
            SiteViewPanel.ChangeProject();
        }
        [Obsolete("Kept only for backwards compapility. Used in Revit 5.3.2 and Tekla 1.3 (and versions below)")]
        public void BoxCommentSelectProject(int projectID)
        {

        }
        public void BoxCommentAdd()
        {
            // A session starts only when CanCreate returns true; otherwise the call returns with
            // no effect and no error.
            if (!CommentCommands.CanCreate())
                return;
            _host.StartCommentsSession();
        }

        public void NotifyParentRefreshOnClose()
        {
            _host.ShowCommentsPanel();
        }

        public void SelectFile(string drawingId)
        {
            CommentCommands.SelectFile(drawingId);
        }

        public void SelectModel(BoxCommentLocationModel model)
        {
            CommentCommands.SelectModel(model);
        }

        public BoxCommentLocationModel GetModel()
        {
            return CommentCommands.GetModel();
        }
    }
}
