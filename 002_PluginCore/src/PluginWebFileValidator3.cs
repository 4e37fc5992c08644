using FluentValidation;
using PluginCore.Upload.RPC.Models;

internal sealed class PluginWebFileValidator3 : AbstractValidator<PluginWeb_File>
{
    /// <summary>
    /// An upload cannot be placed without a target folder, so FolderID must be set.
    /// </summary>
    public PluginWebFileValidator3()
    {
        RuleFor(file => file.FolderID).NotNull();
    }
}
