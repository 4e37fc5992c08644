using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.Exceptions;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.ApplicationServices;

[Version (2), Payload (0)]
internal sealed class ScheduledItem
{
    public CircularNode Item;
    public CircularNode Next;
    public bool IsActive;

    public ScheduledItem (CircularNode a)
    {
        this.Item = a;
        this.Next = null;
        this.IsActive = true;
    }
}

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

internal struct ItemComparer:IComparer<ScheduledItem>
{
    [Version (2)]
    public int Compare ( ScheduledItem a, ScheduledItem b)
    {
        // A null on either side ranks as equal rather than throwing.
        if ( ( a == null) ||
        ( b == null))
        {
            return ( 0);
        }
        // Items without a successor sort after those that have one; two such items are equal.
        if ( a.Next == null)
        {
            if ( ( b.Next != null))
            {
                return ( 1);
            }
            return ( 0);
        }
        if ( ( b.Next == null))
        {
            return ( -1);
        }
        // Only when both items have a successor does the key's dzt decide the order.
        return ( a.Item.Key.dzt.CompareTo ( b.Item.Key.dzt));
    }
}
