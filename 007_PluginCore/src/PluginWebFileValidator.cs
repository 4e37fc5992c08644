/*
 * Validates an uploaded web file record. The parameterless constructor requires a non-empty file
 * name, external ID and path, and a defined asset kind other than None. It also requires a
 * positive folder ID unless IsPririLorActive returns true, and an IFC configuration for IFC files.
 * The settings constructor runs those rules first, then adds file-name checks for Drawing and
 * Model files using that kind's allowed-extension setting.
 */
using FluentValidation;
using PluginCore.RPC;
using PluginCore.Upload.RPC.Models;
using System;
using System.Text;

internal sealed class PluginWebFileValidator : ValidatorBase<PluginWeb_File>
{
    public PluginWebFileValidator()
    {
        // With Stop at class level, the first failing rule ends validation, so only one message is
        // reported.
        ClassLevelCascadeMode = CascadeMode.Stop;

        RuleFor(a => a).NotNull();

        RuleFor(a => a.FileName).NotNull().NotEmpty().WithMessage(a => a.Guid + ResourceDecoder.GetString(1125790666) + MessageCatalog.Translate(ResourceDecoder.GetString(1125847422)));
        RuleFor(a => a.FileAssetType).IsInEnum().NotEqual(ExportItemKind.None).WithMessage(a => string.Format(ResourceDecoder.GetString(1125847320), a.Guid, a.FileAssetType));
        RuleFor(a => a.ExternalID).NotNull().NotEmpty().WithMessage(a => a.Guid + ResourceDecoder.GetString(1125848794) + a.Guid + ResourceDecoder.GetString(1125848777));
        // The condition covers the whole chain, so the folder ID is not checked at all while
        // IsPririLorActive is true.
        RuleFor(a => a.FolderID).NotNull().NotEmpty().GreaterThan(0).When(a => !EnvironmentHelper.IsPririLorActive()).WithMessage(a => a.Guid + ResourceDecoder.GetString(1125790666) + MessageCatalog.Translate(ResourceDecoder.GetString(1125848725)));
        RuleFor(a => a.Path).NotNull().NotEmpty().WithMessage(a => a.Guid + ResourceDecoder.GetString(1125790666) + MessageCatalog.Translate(ResourceDecoder.GetString(1125848725)));

        RuleFor(a => a.IFCConfiguration).NotNull().NotEmpty().When(a => a.FileAssetType == ExportItemKind.IFC).WithMessage(a => a.Guid + ResourceDecoder.GetString(1125790666) + MessageCatalog.Translate(ResourceDecoder.GetString(1125848767)));
    }

    public PluginWebFileValidator(PririLorSettings settings) : this()
    {
        EnsureInstanceNotNull(settings);

        // These conditional rules are added after the base rules, so a Drawing file name is
        // checked again by this extra validator.
        When(a => a.FileAssetType == ExportItemKind.Drawing, () =>
        {
            RuleFor(a => a.FileName).SetInheritanceValidator(a =>
            {
                a.Add(new NonBlankValidator(settings, settings.AllowedDrawingExtension));
            });
        });

        When(a => a.FileAssetType == ExportItemKind.Model, () =>
        {
            RuleFor(a => a.FileName).SetInheritanceValidator(a =>
            {
                a.Add(new NonBlankValidator(settings, settings.AllowedModelExtension));
            });
        });
    }
}
