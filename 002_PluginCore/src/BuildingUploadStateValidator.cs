using FluentValidation;

/// <summary>
/// Checks the upload page's state before the upload session is built from it: a valid building
/// model, and valid views read from the host model.
/// </summary>
internal sealed class BuildingUploadStateValidator : ReportingValidator<BuildingUploadState>
{
	public BuildingUploadStateValidator()
	{
		RuleFor(state => state.GetBuildingModel()).NotNull().SetValidator(new BuildingModelValidator());
		RuleForEach(state => state.GetViews()).SetValidator(new PluginWebDataValidator());
	}
}
