/*
 * Defines FluentValidation rules for a BuildingModel. The model must not be null, and BuildingID
 * and BuildingBaseID must be greater than zero. ExternalID is required only when the validator is
 * built for an API edit. Messages for the ID and ExternalID rules start with the building's name.
 */
using System.Runtime.InteropServices;
using FluentValidation;
using FluentValidation.Results;
using PluginCore.Shared.Models;

[ComVisible(false)]
public sealed class BuildingModelValidator : ReportingValidator<BuildingModel>
{
	public BuildingModelValidator(bool isAPIEdit = false)
	{
		RuleFor((BuildingModel x) => x).NotNull().WithMessage(SettingsCatalog.Translate(StringResolver.Decode(344136567)));
		RuleFor((BuildingModel buildingModel) => buildingModel.BuildingID).NotNull().GreaterThan(0)
			.WithMessage((BuildingModel buildingModel) => buildingModel.Name + StringResolver.Decode(344136479));
		RuleFor((BuildingModel buildingModel) => buildingModel.BuildingBaseID).NotNull().GreaterThan(0)
			.WithMessage((BuildingModel buildingModel) => buildingModel.Name + StringResolver.Decode(344136502));
		// The ExternalID rule is added only at construction time, so a validator built without the
		// flag never checks ExternalID.
		if (isAPIEdit)
		{
			RuleFor((BuildingModel buildingModel) => buildingModel.ExternalID).NotNull().NotEmpty()
				.WithMessage((BuildingModel buildingModel) => buildingModel.Name + StringResolver.Decode(344136529));
		}
	}

	protected override bool PreValidate(ValidationContext<BuildingModel> context, ValidationResult result)
	{
		return base.PreValidate(context, result);
	}
}
