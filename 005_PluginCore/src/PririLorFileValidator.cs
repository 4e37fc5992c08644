/*
 * Validates a PririLorFile and stops at the first failing rule. Name and ExternalID must be
 * non-null and non-empty. FolderID must be positive only when no BIM or FM application is present.
 */
using FluentValidation;
using PluginCore.RPC;

internal sealed class PririLorFileValidator : ReportingValidator<PririLorFile>
{
    public PririLorFileValidator()
    {
        // ReSharper disable once VirtualMemberCallInConstructor
        ClassLevelCascadeMode  = FluentValidation.CascadeMode.Stop;

        //-------Box errors---------//

        RuleFor(file => file.Name)
            .NotNull()
            .NotEmpty();

        RuleFor(file => file.ExternalID)
            .NotNull()
            .NotEmpty();

        RuleFor(file => file.FolderID)
                .GreaterThan(0)
                .When(IsNewBoxFile, ApplyConditionTo.AllValidators);
    }

    private bool IsNewBoxFile(PririLorFile boxfile)
    {
        return !AppSession.HasAnyBimOrFmApplication();
    }
}
