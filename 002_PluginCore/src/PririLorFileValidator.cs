/*
 * Uses FluentValidation to require a non-empty Name and ExternalID, and a positive FolderID when
 * no BIM or FM application is present.
 */
using FluentValidation;
using PluginCore.RPC;

internal sealed class PririLorFileValidator : ReportingValidator<PririLorFile>
{
    public PririLorFileValidator()
    {
        ClassLevelCascadeMode = FluentValidation.CascadeMode.Stop;
        this.RuleFor(x => x.Name).NotNull().NotEmpty();
        this.RuleFor(x => x.ExternalID).NotNull().NotEmpty();
        this.RuleFor(x => x.FolderID).GreaterThan(0).When(p => !AppSession.HasAnyBimOrFmApplication(), ApplyConditionTo.AllValidators);
    }
}
