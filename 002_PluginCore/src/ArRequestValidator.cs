/*
 * Validates a SettingRecord by handing the whole record to an AbstractDataValidator, and stops at
 * the first failing class-level rule.
 */
using FluentValidation;

internal sealed class ArRequestValidator : ReportingValidator<SettingRecord>
{
    public ArRequestValidator()
    {
        base.ClassLevelCascadeMode = CascadeMode.Stop;
        base.RuleFor(record => record).SetInheritanceValidator(validator =>
        {
            validator.Add<SettingRecord>(new AbstractDataValidator());
        });
    }
}
