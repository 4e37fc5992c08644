using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using FluentValidation;
using PluginCore.RPC;

[ComVisible( false )]
public sealed class StringRule : ReportingValidator<string>
{
    /// <summary>
    /// A file name passes when it holds no control character and ends with one of the extensions
    /// the site settings allow for its kind of file.
    /// </summary>
    public StringRule(PririLorSettings settings, List<string> allowedExtensions)
    {
        RuleFor(name => name).Must(HasNoControlChars);
        RuleFor(name => name).Must(name => allowedExtensions != null && allowedExtensions.Any(ext => name.EndsWith(ext)));
    }

    private bool HasNoControlChars( string oldValue )
    {
        return !TextUtilities.ContainsControlChar( oldValue );
    }
}
