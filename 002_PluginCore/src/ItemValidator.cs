/*
 * Validates a WebPluginData by passing the whole object to an AbstractDataValidator and checking
 * its Description on its own.
 */
using FluentValidation;
using FluentValidation.Validators;
using PluginCore.RPC;
using PluginCore.Upload.RPC.Models;

internal sealed class ItemValidator : ReportingValidator<WebPluginData>
{
    public ItemValidator()
    {
        RuleFor(a => a)
            .SetInheritanceValidator(v => v.Add(new AbstractDataValidator()));

        // A null Description skips this rule, and any control character in it fails the item.
        RuleFor(a => a.Description)
            .Must(a => !TextUtilities.ContainsControlChar(a))
            .When(a => a.Description != null)
            .WithMessage(a => $"Image '{a.Name}' has an invalid ozi file '{a.Description}'");
    }
}
