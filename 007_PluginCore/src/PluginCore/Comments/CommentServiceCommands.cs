/*
 * Exposes comment commands under a fixed namespace and forwards each call to one of two
 * collaborators given to the constructor. The host shows comments, opens the creation form and
 * takes refresh requests. The commands object checks create permission, selects files and models,
 * and returns the current model. Adding a comment first asks the commands object whether creation
 * is allowed. One obsolete method calls a static change-project routine, and the other does
 * nothing.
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

        /// <summary>
        /// The host is passed to the base class and also kept here for forwarding calls.
        /// </summary>
        internal CommentServiceCommands(ICommentsCommand commands, CommentHost host) : base(host)
        {
            this.CommentCommands = commands;
            _host = host;
        }

        public override string CommandsNamespace => "CommentsServiceCommands";

        public void BoxCommentShow(int commentID)
        {
            this._host.ShowBoxCommentInTree(commentID);
        }

        [Obsolete("Kept only for backwards compapility. Used in Revit 5.4, Navisworks 1.6, and Tekla 1.5 (and versions below)")]
        public void BoxCommentChangeProject()
        {
            // Calls a static routine rather than either injected collaborator.
            SiteListPlugin.ChangeProject();
        }

        [Obsolete("Kept only for backwards compapility. Used in Revit 5.3.2 and Tekla 1.3 (and versions below)")]
        public void BoxCommentSelectProject(int projectID)
        {
            //Do nothing
        }

        public void BoxCommentAdd()
        {
            // Returns without effect when creation is not permitted, so the host's form is not
            // opened.
            if (!this.CommentCommands.CanCreate())
            {
                return;
            }

            this._host.CreateBoxCommentInForm();
        }

        /// <summary>
        /// Only asks the host to update the form's refresh request; nothing is refreshed in this
        /// method.
        /// </summary>
        public void NotifyParentRefreshOnClose()
        {
            this._host.UpdateCommentsFormRefreshRequested();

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
