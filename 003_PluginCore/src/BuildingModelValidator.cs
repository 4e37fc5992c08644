/*
 * Checks a BuildingModel with FluentValidation: the model must be non-null, BuildingID and
 * BuildingBaseID must be above zero, and ExternalID must be non-empty only when the constructor
 * flag is set. Each ID message begins with the building's Name.
 */
using System.Linq.Expressions;
using System.Runtime.InteropServices;
using FluentValidation;
using PluginCore.Shared.Models;

// ReSharper disable ArrangeThisQualifier

[ComVisible(false)]
public sealed class BuildingModelValidator : BaseValidator<BuildingModel> {
  public BuildingModelValidator(bool validateExternalId = false) {
    RuleFor(app => app).NotNull().WithMessage(aky.jqd("No Buildings present"));

    RuleFor(app => app.BuildingID).NotNull().GreaterThan(0).WithMessage(app => app.Name + ResourceStrings.jym(259067563));
    RuleFor(app => app.BuildingBaseID).NotNull().GreaterThan(0).WithMessage(app => app.Name + ResourceStrings.jym(259067522));

    // The flag defaults to false, so ExternalID is not checked unless a caller asks for it.
    if (validateExternalId) {
      RuleFor(app => app.ExternalID).NotNull().NotEmpty().WithMessage(app => app.Name + ResourceStrings.jym(259067621));
    }
  }

  protected override bool PreValidate(ValidationContext<BuildingModel> context, FluentValidation.Results.ValidationResult result)
    => base.PreValidate(context, result);
}
