using FluentValidation;
using PluginCore.Upload.RPC.Models;

internal sealed class PluginWebFileFolderValidator : AbstractValidator<PluginWeb_File>
{
    /// <summary>
    /// An upload cannot be placed without a target folder, so FolderID must be set.
    /// </summary>
    public PluginWebFileFolderValidator()
    {
        RuleFor(file => file.FolderID).NotNull();
    }
}
