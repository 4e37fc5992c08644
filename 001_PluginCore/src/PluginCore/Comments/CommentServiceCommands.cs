/*
 * Handles calls made under the shared comment commands namespace by routing each one to one of two
 * collaborators. Form work goes to the CommentHost: showing a comment, opening the creation form
 * and refreshing after close. The same host is also passed to the base class. File selection,
 * model selection and model lookup are passed unchanged to the ICommentsCommand instance.
 */
using System;
using PluginCore.Interfaces;
using PluginCore.RPC;
using PluginCore.Shared.Services;

namespace PluginCore.Comments
{
    internal class CommentServiceCommands : AbstractServiceCommand, ICommentService
    {
        public override string CommandsNamespace => SharedCommands.Invocation.CommentServiceCommands;

        /// <summary>
        /// Set once by the constructor. Because it is internal, other code in the assembly can read
        /// or replace it.
        /// </summary>
        internal ICommentsCommand CommentCommands;

        private readonly CommentHost _host;

        internal CommentServiceCommands(ICommentsCommand commands, CommentHost host) : base(host)
        {
            this.CommentCommands = commands;
            this._host = host;
        }

        public void BoxCommentShow(int commentID)
        {
            this._host.CommentFormOpen(commentID);
        }
        

        [Obsolete("Kept only for backwards compapility. Used in Revit 5.4, Navisworks 1.6, and Tekla 1.5 (and versions below)")]
        public void BoxCommentChangeProject()
        {
            LegacyCompatibility.ChangeProject();
        }

        [Obsolete("Kept only for backwards compapility. Used in Revit 5.3.2 and Tekla 1.3 (and versions below)")]
        public void BoxCommentSelectProject(int projectID)
        {
        }

        public void BoxCommentAdd()
        {
            // Creation is gated by the commands object. When CanCreate returns false, the call
            // returns quietly and no form opens.
            if (!this.CommentCommands.CanCreate()) return;
            this._host.CommentCreateFormOpen();
        }

        public void NotifyParentRefreshOnClose()
        {
            // Called when a child window closes, so the host refreshes its comments.
            this._host.CommentUpdate();
        }

        public void SelectFile(string drawingId)
        {
            this.CommentCommands.SelectFile(drawingId);
        }

        public void SelectModel(BoxCommentLocationModel model)
        {
            this.CommentCommands.SelectModel(model);
        }

        public BoxCommentLocationModel GetModel()
        {
            return this.CommentCommands.GetModel();
        }
    }
}
