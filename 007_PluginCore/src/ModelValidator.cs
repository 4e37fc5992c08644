/*
 * FluentValidation validator for DrawingSheet: a class-level stop cascade ends validation at the
 * first failing rule, the whole sheet is first handed to DefaultRuleValidator, then Name must pass
 * NoEmptyName.
 */
using FluentValidation;
using System;

internal sealed class ModelValidator : ValidatorBase<DrawingSheet>
{
    public ModelValidator( )
    {
        ClassLevelCascadeMode = CascadeMode.Stop;

        RuleFor(x => x).SetInheritanceValidator(options =>
        {
            options.Add( new DefaultRuleValidator(), Array.Empty<string>() );
        });

        RuleFor(x => x.Name).Cascade(CascadeMode.Stop).Must(NoEmptyName).WithMessage( MessageCatalog.GetText( ResourceDecoder.GetString( 1125848649 ) ) );
    }

    /// <summary>
    /// True only for a non-empty name that contains a dot: "A.b" gives true, so NoEmptyName fails
    /// it, while "Sheet1", empty or null give false and pass.
    /// </summary>
    private bool NullOrEmptyName( string name )
    {
        if( string.IsNullOrEmpty( name ) || name.Length <= 0 )
            return false;

        return name.IndexOf( '.' ) > -1;
    }

    private bool NoEmptyName( string name )
    {
        return !NullOrEmptyName( name );
    }
}
