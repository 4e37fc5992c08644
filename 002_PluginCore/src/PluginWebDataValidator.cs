/*
 * FluentValidation rules for a ReportSection: the AbstractDataValidator runs first, then a check
 * that Name contains no dot.
 */
using FluentValidation;
using FluentValidation.Validators;

internal sealed class PluginWebDataValidator : ReportingValidator<ReportSection>
	{
		public PluginWebDataValidator()
		{
			// Stop at class level skips the name rule once the first rule fails.
			base.ClassLevelCascadeMode = CascadeMode.Stop;
			RuleFor(section => section).SetInheritanceValidator(validator => validator.Add<ReportSection>(new AbstractDataValidator()));
			RuleFor(section => section.Name).Cascade(CascadeMode.Stop).Must(IsValidName).WithMessage(SettingsCatalog.Translate(StringResolver.Decode(344130550)));
		}

		private bool ContainsDot(string name)
		{
			// Null or empty names count as dot-free, so they pass.
			if (!(name?.Length > 0))
			{
				return false;
			}
			return name.IndexOf('.') > -1;
		}

		private bool IsValidName(string name)
		{
			return !ContainsDot(name);
		}
	}
