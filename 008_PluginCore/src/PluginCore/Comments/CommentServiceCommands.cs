/*
 * Exposes comment commands under the "CommentServiceCommands" namespace by forwarding most calls
 * either to the ICommentHost or to the ICommentsCommand object. Showing, adding and refresh
 * notifications go to the host, while file and location-model selection go to the commands object.
 * Adding a comment first asks the commands object whether creation is allowed. The two obsolete
 * methods do no comment work.
 */
using System;
using PluginCore.Interfaces;
using PluginCore.RPC;
using PluginCore.Shared.Services;

namespace PluginCore.Comments
{
    class CommentServiceCommands : AbstractServiceCommand, ICommentService
    {
        internal ICommentsCommand CommentCommands;

        internal CommentServiceCommands(ICommentsCommand commands, ICommentHost host) : base(host)
        {
            CommentCommands = commands;
            _host = host;
        }

        private readonly ICommentHost _host;
        public override string CommandsNamespace { get { return "CommentServiceCommands"; } }

        public void BoxCommentShow(int commentID)
        {
            _host.ShowComment(commentID);
        }

        [Obsolete("Kept only for backwards compapility. Used in Revit 5.4, Navisworks 1.6, and Tekla 1.5 (and versions below)")]
        public void BoxCommentChangeProject()
        {
            CompatibilityHelpers.HandleObsoleteCall();
        }

        [Obsolete("Kept only for backwards compapility. Used in Revit 5.3.2 and Tekla 1.3 (and versions below)")]
        public void BoxCommentSelectProject(int projectID)
        {
            // Do Nothing
        }

        /// <summary>
        /// Emits warning messages when the user tries to create a comment to the CAD.
        /// References <see cref="BoxCommentAdd"/>.
        /// </summary>
        public void BoxCommentAdd()
        {
            // When CanCreate returns false, the method returns without opening the add-comment
            // view.
            if (!CommentCommands.CanCreate())
                return;
            _host.ShowAddComment();
        }

        public void NotifyParentRefreshOnClose()
        {
            _host.NotifyParentRefreshComments();
        }

        public void SelectFile(string drawingId)
        {
            CommentCommands.SelectFile(drawingId);            
        }

        public void SelectModel(BoxCommentLocationModel model)
        {
            // SelectModel and GetModel both pass straight through, so the location model is stored
            // in the commands object and not here.
            CommentCommands.SelectModel(model);
        }

        public BoxCommentLocationModel GetModel()
        {
            return CommentCommands.GetModel();
        }
    }
}
