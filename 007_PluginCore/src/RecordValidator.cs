/*
 * Validates a PluginWebPayload by running DefaultRuleValidator on the whole object through an
 * inheritance validator; the Stop cascade mode ends validation at the first failing rule.
 */
using FluentValidation;

internal sealed class RecordValidator 
    : ValidatorBase<PluginWebPayload>
{
    public RecordValidator()
    {
        ClassLevelCascadeMode = CascadeMode.Stop;
        RuleFor(i => i)
            .SetInheritanceValidator(v => v.Add<PluginWebPayload>(
                new DefaultRuleValidator()
                )
            );
    }
}
