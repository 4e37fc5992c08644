/*
 * Validates WebItemData by stopping at the first failing rule and passing the whole object to
 * AbstractDataValidator through an inheritance validator.
 */
using FluentValidation;

internal sealed class WebItemDataValidator : ReportingValidator<WebItemData>
{
  public WebItemDataValidator()
  {
    base.ClassLevelCascadeMode = CascadeMode.Stop;
    base.RuleFor<WebItemData>(item => item)
      .SetInheritanceValidator<WebItemData, WebItemData>(validator => validator.Add<WebItemData>(new AbstractDataValidator()));
  }
}
