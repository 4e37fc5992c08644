/*
 * Exposes comment operations as a command service. Each public method forwards either to the
 * injected ICommentsCommand (file selection, location model) or to the CommentHost (dialogs,
 * refresh notification). The host is also handed to the base class. Adding a comment first asks
 * CommentCommands.CanCreate and opens the new-comment view only when it returns true.
 */
using System;
using PluginCore.Interfaces;
using PluginCore.RPC;
using PluginCore.Shared.Services;

namespace PluginCore.Comments
{
    internal class CommentServiceCommands : AbstractServiceCommand, ICommentService
    {
        private readonly CommentHost _host;
        internal ICommentsCommand CommentCommands;

        internal CommentServiceCommands(ICommentsCommand commands, CommentHost host) : base(host)
        {
            CommentCommands = commands;
            _host = host;
        }

        /// <summary>
        /// The namespace is the runtime full type name, here
        /// PluginCore.Comments.CommentServiceCommands, so renaming or moving the class changes it.
        /// </summary>
        public override string CommandsNamespace => this.GetType().ToString();

        public void BoxCommentShow(int commentID)
        {
            _host.ShowBoxCommentDialog(commentID);
        }

        [Obsolete("Kept only for backwards compapility. Used in Revit 5.4, Navisworks 1.6, and Tekla 1.5 (and versions below)")]
        public void BoxCommentChangeProject()
        {
            LegacyCommentSupport.CommentServiceCommands_BoxCommentChangeProject();
        }

        [Obsolete("Kept only for backwards compapility. Used in Revit 5.3.2 and Tekla 1.3 (and versions below)")]
        public void BoxCommentSelectProject(int projectID) { }

        public void BoxCommentAdd()
        {
            if (CommentCommands.CanCreate() == false) return;
            _host.ShowNewBoxComment();
        }

        public void NotifyParentRefreshOnClose()
        {
            this._host.NotifyParentRefreshOnClose();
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
