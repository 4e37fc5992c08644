/*
 * Exposes comment actions under the "Comment" command namespace by splitting work between two
 * collaborators. Showing, adding and refresh notifications go to the host, while permission
 * checks, file selection and getting or setting the location model go to the injected command
 * object. The host is also handed to the base class. Neither constructor argument is checked for
 * null, so a null one surfaces only when a method that uses it runs.
 */
using System;
using PluginCore.Interfaces;
using PluginCore.RPC;
using PluginCore.Shared.Services;

namespace PluginCore.Comments
{
    internal class CommentServiceCommands : AbstractServiceCommand, ICommentService
    {
        private readonly IHost _host;
        /// <summary>
        /// Internal and writable, unlike _host, so code in the same assembly can replace the
        /// command object after construction, and later calls then use the replacement.
        /// </summary>
        internal ICommentsCommand CommentCommands;

        internal CommentServiceCommands(ICommentsCommand commands, IHost host) : base(host)
        {
            CommentCommands = commands;
            _host = host;
        }
        
        public override string CommandsNamespace { get { return "Comment"; } }

        public void BoxCommentShow(int commentID)
        {
            _host.CommentShow(commentID);
        }

        [Obsolete("Kept only for backwards compapility. Used in Revit 5.4, Navisworks 1.6, and Tekla 1.5 (and versions below)")]
        public void BoxCommentChangeProject()
        {
            // Goes straight to the static CommentProgram rather than through the host or the
            // command object.
            CommentProgram.Proceed();
        }

        [Obsolete("Kept only for backwards compapility. Used in Revit 5.3.2 and Tekla 1.3 (and versions below)")]
        public void BoxCommentSelectProject(int projectID)
        {
        }

        public void BoxCommentAdd()
        {
            // Adding is gated by CanCreate, and when that returns false the call returns silently
            // without telling the caller.
            if (!CommentCommands.CanCreate())
                return;

            _host.CommentAdd();
        }

        public void NotifyParentRefreshOnClose()
        {
            _host.NotifyParentRefreshOnClose();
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
