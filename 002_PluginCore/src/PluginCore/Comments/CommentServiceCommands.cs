/*
 * Carries out comment-service calls registered under the "commentService" commands namespace. Each
 * call is forwarded either to the hosting CommentsModule or to the ICommentsCommand object. File
 * selection and location-model get/set pass straight through to that command object. Adding a
 * comment is gated by its CanCreate check.
 */
namespace PluginCore.Comments
{
    using PluginCore;
    using PluginCore.RPC;
    using System;
    using PluginCore.Interfaces;
    using PluginCore.Shared.Services;

    /// <summary>
    /// Comment service commands.
    /// </summary>
    internal class CommentServiceCommands : AbstractServiceCommand, ICommentService
    {
        /// <summary>
        /// Gets or sets commands.
        /// </summary>
        internal ICommentsCommand CommentCommands;

        /// <summary>
        /// The same module is also handed to the base constructor; this copy is kept for the
        /// module-specific calls below.
        /// </summary>
        private readonly CommentsModule _host;

        /// <summary>
        /// Initializes a new instance of the <see cref="CommentServiceCommands"/> class.
        /// </summary>
        /// <param name="commands">comment commands.</param>
        /// <param name="host">comments module.</param>
        internal CommentServiceCommands(ICommentsCommand commands, CommentsModule host) : base(host)
        {
            // CommentCommands is a writable internal field, so the pass-through methods use
            // whatever object it holds at call time, not necessarily this one.
            this.CommentCommands = commands;
            this._host = host;
        }

        /// <summary>
        /// Gets the namespace of commands attached to this service.
        /// </summary>
        public override string CommandsNamespace => "commentService";

        #region ICommentsService Methods
        /// <inheritdoc />
        public void BoxCommentShow(int commentID)
        {
            this._host.OpenDeferredWindow(commentID);
        }

        /// <inheritdoc />
        [Obsolete("Kept only for backwards compapility. Used in Revit 5.4, Navisworks 1.6, and Tekla 1.5 (and versions below)")]
        public void BoxCommentChangeProject()
        {
            SiteSelectorPane.ChangeProject();
        }

        /// <inheritdoc />
        [Obsolete("Kept only for backwards compapility. Used in Revit 5.3.2 and Tekla 1.3 (and versions below)")]
        public void BoxCommentSelectProject(int projectID)
        {
        }

        /// <inheritdoc />
        public void BoxCommentAdd()
        {
            // When creation is not allowed, the call returns silently: no panel is shown and the
            // caller gets no signal.
            if (!this.CommentCommands.CanCreate())
            {
                return;
            }

            this._host.ShowCommentsPanel();
        }

        /// <inheritdoc />
        public void NotifyParentRefreshOnClose()
        {
            // Despite the method name, the only effect here is putting the host into its busy
            // state.
            this._host.ShowBusy();
        }

        /// <inheritdoc />
        public void SelectFile(string drawingId)
        {
            this.CommentCommands.SelectFile(drawingId);
        }

        /// <inheritdoc />
        public void SelectModel(BoxCommentLocationModel model)
        {
            this.CommentCommands.SelectModel(model);
        }

        /// <inheritdoc />
        public BoxCommentLocationModel GetModel()
        {
            // Returns whatever the command object reports, with no checks or changes.
            return this.CommentCommands.GetModel();
        }
        #endregion

    }
}
