/*
 * Validates a PririLorFile. Name and ExternalID must be non-null and non-empty, and FolderID must
 * exceed zero unless EnvironmentHelper.khb returns true. Class-level Stop ends validation after
 * the first failing rule.
 */
using FluentValidation;
using PluginCore.RPC;
using System;

internal sealed class PririLorFileValidator : ValidatorBase<PririLorFile>
{
	public PririLorFileValidator()
	{
		base.ClassLevelCascadeMode = CascadeMode.Stop;
		base.RuleFor(file => file.Name).NotNull().NotEmpty();
		base.RuleFor(file => file.ExternalID).NotNull().NotEmpty();
		base.RuleFor(file => file.FolderID).GreaterThan(0).When(new Func<PririLorFile, bool>(this.IsFolderCheckRequired), ApplyConditionTo.AllValidators);
	}

	private bool IsFolderCheckRequired(PririLorFile file)
	{
		return !EnvironmentHelper.khb();
	}
}
