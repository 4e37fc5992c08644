using FluentValidation;

internal sealed class ItemValidator2 : ReportingValidator<WebItemData>
{
  public ItemValidator2()
  {
    // Validation stops at the first failing rule, and each WebItemData is checked by
    // AbstractDataValidator.
    base.ClassLevelCascadeMode = CascadeMode.Stop;
    base.RuleFor<WebItemData>(item => item)
      .SetInheritanceValidator<WebItemData, WebItemData>(validator => validator.Add<WebItemData>(new AbstractDataValidator()));
  }
}
