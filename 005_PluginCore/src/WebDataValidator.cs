/*
 * Validates an AssetSource and stops at the first failing rule. A RequiredNameValidator runs on
 * the object, then Name must not contain a period.
 */
using FluentValidation;
using System;

internal sealed class WebDataValidator : ValidatorBase<AssetSource>
{
    public WebDataValidator()
    {
        ClassLevelCascadeMode = CascadeMode.Stop;
        RuleFor(a => a).SetInheritanceValidator(v => v.Add<AssetSource>(new RequiredNameValidator(), Array.Empty<string>()));
        RuleFor(a => a.Name).Cascade(CascadeMode.Stop).Must(s => !ContainsCharacter(s)).WithMessage(Localizer.dbp(StringTable.cxg(-417573816)));

    }
    private bool ContainsCharacter(string s)
    {
        // Null or empty names count as having no period, so they pass this rule.
        if (null != s && s.Length > 0)
            return s.IndexOf('.') > -1;
        return false;
    }
}
