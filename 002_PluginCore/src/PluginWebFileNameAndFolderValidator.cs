/*
 * FluentValidation rules for an uploaded file: the file name must not be empty and a folder id
 * must be set.
 */
using FluentValidation;
using PluginCore.Upload.RPC.Models;

internal sealed class PluginWebFileNameAndFolderValidator : AbstractValidator<PluginWeb_File>
{
	public PluginWebFileNameAndFolderValidator()
	{
		base.RuleFor((PluginWeb_File x) => x.FileName).NotEmpty<PluginWeb_File, string>();
		base.RuleFor((PluginWeb_File x) => x.FolderID).NotNull<PluginWeb_File, int?>();
	}
}
