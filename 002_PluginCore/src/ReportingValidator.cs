[System.Runtime.InteropServices.ComVisible ( false )]
public abstract class ReportingValidator <T0 > : FluentValidation.AbstractValidator<T0>
{
    /// <summary>
    /// Runs the rules and shows any failures to the user before returning the result.
    /// </summary>
    public FluentValidation.Results.ValidationResult ValidateAndReport (T0 a,
    MessageBoxOptions b)
    {
        FluentValidation.Results.ValidationResult e = base.Validate ( a);
        if ( !e.IsValid)
        {
            ValidationReporter.ShowErrors ( e.Errors, b);
        }
        return ( e);
    }

    public override FluentValidation.Results.ValidationResult Validate ( FluentValidation.ValidationContext <T0 > a)
    {
        // A null context or instance yields one failure instead of running rules on nothing.
        if ( ( a == null) || ( a.InstanceToValidate == null))
        {
            var @as = new FluentValidation.Results.ValidationResult ();
            var b = new FluentValidation.Results.ValidationFailure ();
            b.ErrorCode = string.Format ( StringResolver.Decode ( 344135938), this);
            @as.Errors.Add ( b);
            return ( @as);
        }
        FluentValidation.Results.ValidationResult e = base.Validate ( a);
        if ( ( e.IsValid == false))
        {
            // Every failed validation through this path is reported, not only those started by
            // ValidateAndReport.
            ValidationReporter.ShowFailures ( e.Errors, this);
        }
        return ( e);
    }
}
