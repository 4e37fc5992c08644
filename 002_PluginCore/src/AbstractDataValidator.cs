/*
 * Validates abstract data records: Guid and Name must both be non-null and non-empty, and each
 * rule stops at its first failure.
 */
using System.Runtime.InteropServices;
using FluentValidation;
using PluginCore.Shared.Models;

[ComVisible(false)]
public sealed class AbstractDataValidator : ReportingValidator<PluginWeb_AbstractData>
{
    public AbstractDataValidator()
    {
        RuleFor(x => x.Guid).Cascade(CascadeMode.Stop).NotNull().NotEmpty();
        RuleFor(x => x.Name).Cascade(CascadeMode.Stop).NotNull().NotEmpty();
    }
}
