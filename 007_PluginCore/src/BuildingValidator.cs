/*
 * Validates a building model with FluentValidation. The model must exist and its building and base
 * IDs must be positive, and an external ID is required only when the constructor flag is set.
 */
using FluentValidation;
using FluentValidation.Results;
using PluginCore.Shared.Models;

[System.Runtime.InteropServices.ComVisible(false)]
public sealed class BuildingValidator : ReportingValidator<BuildingModel>
{
    public BuildingValidator(bool requireExternalId = false)
    {
        base.RuleFor((app) => app).NotNull().WithMessage(SettingsCatalog.Translate(ResourceDecoder.GetString(1125846730)));
        // WithMessage applies only to the GreaterThan check, so a null ID reports
        // FluentValidation's default NotNull message instead of the name-prefixed one.
        base.RuleFor((app) => app.BuildingID).NotNull().GreaterThan(0).WithMessage((app) => app.Name + ResourceDecoder.GetString(1125845266));
        base.RuleFor((app) => app.BuildingBaseID).NotNull().GreaterThan(0).WithMessage((app) => app.Name + ResourceDecoder.GetString(1125845257));
        if (requireExternalId != false)
        {
            // Here the custom message applies to NotEmpty, so a null ExternalID also gets the
            // default message.
            base.RuleFor((app) => app.ExternalID).NotNull().NotEmpty().WithMessage((app) => app.Name + ResourceDecoder.GetString(1125845292));
            return;
        }
        return;
    }

    protected override bool PreValidate(ValidationContext<BuildingModel> context, ValidationResult result)
    {
        return base.PreValidate(context, result);
    }
}
