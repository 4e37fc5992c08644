/*
 * Validates an uploaded web file record with FluentValidation rules for its file name, asset type,
 * external ID, folder, path and IFC configuration. The parameterless constructor registers the
 * base rules. The settings constructor chains to it first, then checks drawing and model file
 * names against the allowed extensions for those asset types.
 */
using FluentValidation;
using PluginCore.RPC;
using PluginCore.Upload.RPC.Models;
using System;

internal sealed class PluginWebFileValidator : ReportingValidator<PluginWeb_File>
{
    public PluginWebFileValidator(PririLorSettings commonSettings) : this()
    {
        // Checked before the rule lambdas below capture commonSettings.
        EnsureInstanceNotNull(commonSettings);

        RuleFor(a => a.FileName)
            .SetInheritanceValidator(v =>
            {
                v.Add(new StringRule(commonSettings, commonSettings.AllowedDrawingExtension));
            })
            .When(a => a.FileAssetType == AssetType.Drawing);

        RuleFor(a => a.FileName)
            .SetInheritanceValidator(v =>
            {
                v.Add(new StringRule(commonSettings, commonSettings.AllowedModelExtension));
            })
            .When(a => a.FileAssetType == AssetType.Model);
    }

    public PluginWebFileValidator()
    {
        // Stop ends validation at the first failing rule. Because this() runs first, a failing
        // base rule also skips the extension rules added by the settings constructor.
        ClassLevelCascadeMode = CascadeMode.Stop;
        RuleFor(a => a)
            .NotNull();
        RuleFor(a => a.FileName)
            .NotNull()
            .NotEmpty()
            .WithMessage(a => a.Guid + " " + SettingsCatalog.Translate("does not have a valid FileName"));
        // IsInEnum rejects numeric values outside the enum, and None is refused even though it is
        // defined.
        RuleFor(a => a.FileAssetType)
            .IsInEnum()
            .NotEqual(AssetType.None)
            .WithMessage(a => $"{a.Guid} does not have a valid FileAssetType - {a.FileAssetType}");

        RuleFor(a => a.ExternalID)
            .NotNull()
            .NotEmpty()
            .WithMessage(a => $"{a.Guid} does not have a valid ExternalID ({a.Guid})");

        RuleFor(a => a.FolderID)
            .NotNull()
            .NotEmpty()
            .GreaterThan(0)
            .When(IsFolderRequired)
            .WithMessage(a => a.Guid + " " + SettingsCatalog.Translate("does not have a valid FolderID"));

        RuleFor(a => a.Path)
            .NotNull()
            .NotEmpty()
            .WithMessage(a => a.Guid + " " + SettingsCatalog.Translate("does not have a valid Path"));

        RuleFor(a => a.IFCConfiguration)
            .NotNull()
            .NotEmpty()
            .When(a => a.FileAssetType == AssetType.IFC)
            .WithMessage(a => a.Guid + " " + SettingsCatalog.Translate("does not have a valid IFCConfiguration"));
    }

    /// <summary>
    /// The FolderID rule applies only when AppSession reports no BIM or FM application; the file
    /// argument is not used.
    /// </summary>
    private bool IsFolderRequired(PluginWeb_File file)
    {
        return !AppSession.HasAnyBimOrFmApplication();
    }
}
