/*
 * Exposes comment-box commands under the "comment" namespace and forwards each call. Showing,
 * adding and refresh-on-close go to the host. File selection, model selection and model retrieval
 * go to the injected comments command object. Two obsolete members stay callable: one calls a
 * static legacy change-project-and-refresh routine, and the other does nothing.
 */
using PluginCore.Interfaces;
using PluginCore.RPC;
using PluginCore.Shared.Services;
using System;

namespace PluginCore.Comments
{
  internal class CommentServiceCommands : AbstractServiceCommand, ICommentService
  {
    public override string CommandsNamespace { get => "comment"; }
    private readonly PluginHost _host;
    internal ICommentsCommand CommentCommands;

    internal CommentServiceCommands(ICommentsCommand commands, PluginHost host) : base(host)
    {
      CommentCommands = commands;
      _host = host;
    }

    public void BoxCommentShow(int commentID)
    {
      _host.BoxCommentShow(commentID);
    }

    [Obsolete("Kept only for backwards compapility. Used in Revit 5.4, Navisworks 1.6, and Tekla 1.5 (and versions below)")]
    public void BoxCommentChangeProject()
    {
      LegacyCommentCommands.CommentsBoxChangeProjectPlusRefresh();
    }

    [Obsolete("Kept only for backwards compapility. Used in Revit 5.3.2 and Tekla 1.3 (and versions below)")]
    public void BoxCommentSelectProject(int projectID)
    {
      // Do nothing. This method is for backwards compatibility, so that a newer plugin version doesn't get null when it's called by WebView
    }

    public void BoxCommentAdd()
    {
      // Creation is checked first, so the host is asked to add a comment only when CanCreate
      // allows it; otherwise the call returns silently with no error.
      if (CommentCommands.CanCreate())
        _host.BoxCommentAdd();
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
