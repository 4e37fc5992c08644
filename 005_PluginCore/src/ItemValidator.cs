/*
 * Validates items by requiring a name, and stops at the first failing rule at class level.
 */
using FluentValidation;

internal sealed class ItemValidator : ValidatorBase<ValidatedItem>
{
   public ItemValidator()
   {
      ClassLevelCascadeMode = CascadeMode.Stop;
      RuleFor(x => x).SetInheritanceValidator(v => v.Add<ValidatedItem>(new RequiredNameValidator()));
   }
}
