using FluentValidation;
using PluginCore.Upload.RPC.Models;

internal sealed class PluginWebFileValidator :
    AbstractValidator<PluginWeb_File>
{
    public PluginWebFileValidator()
    {
        RuleFor(file => file.FolderID).NotNull();
    }
}
