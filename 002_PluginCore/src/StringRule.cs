using System.Runtime.InteropServices;

[ComVisible( false )]
public sealed class StringRule : ReportingValidator<string>
{
    private bool HasNoControlChars( string oldValue )
    {
        return !TextUtilities.ContainsControlChar( oldValue );
    }
}
