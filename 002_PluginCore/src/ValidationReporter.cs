using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using static TalbeZa.SharedCommands.MessageBoxCommands;
using FluentValidation;
using FluentValidation.Results;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

[ComVisible( false )]
public static class ValidationReporter
{
    private static readonly int rptStringBuilderSize = 500;
    private static readonly string defaultCaption = StringResolver.Decode( 344069220 );
    private static readonly string defaultValidationCaption = StringResolver.Decode( 344137890 );


    /// <summary>
    /// Only results that have errors contribute failures. No element id is passed, so the id line
    /// uses the fixed text.
    /// </summary>
    public static void ShowValidationResults( List<ValidationResult> results )
    {
        //check for errors and pass on
        var errors = new List<ValidationFailure>();
        results.Where( it => it.Errors.Any() ).ToList().ForEach( x => errors.AddRange( x.Errors ) );
        ShowFailures( errors, null );
    }

    public static void ShowFailures( List<ValidationFailure> errors, object elementId )
    {
        // A null or empty list logs nothing, so no header-only entry is written.
        if ( errors == null || errors.Count == 0 )
        {
            return;
        }
        var sb = new StringBuilder();

        // With an id, the id is formatted into the first line of the log text. Without one, a
        // fixed line is used.
        var elementIdStr = elementId != null ? string.Format( StringResolver.Decode( 344136008 ), elementId ) : StringResolver.Decode( 344135978 );
        sb.AppendLine( elementIdStr );

        errors.ForEach( ( x ) => AppendFailureDetails( x, ref sb ) );

        // The dialog flag is raised only when project access exists and at least one failure has
        // Error severity. Warnings alone are logged without a dialog.
        var hasSevereErrors = AppSession.HasProjectAccess() && errors.Exists( fv => fv.Severity == Severity.Error );

        // The final true sets logToServer, but Log as written does not read that parameter.
        ErrorLogger.GetInstance().Log( sb.ToString(), null, hasSevereErrors, true );
    }

    public static string BuildSummary( List<ValidationResult> results )
    {
        var errors = new List<ValidationFailure>();
        // Unlike ShowValidationResults, this takes every result. Results with no errors simply add
        // nothing.
        results.ForEach( x => errors.AddRange( x.Errors ) );
        return JoinErrorMessages( errors );
    }

    public static bool IsTrueString( string command )
    {
        // Matching ignores case because the input is lowered first. A null command throws here.
        if ( command.ToLower() == StringResolver.Decode( 344136087 ) )
        {
            return true;
        }
        return false;
    }

    public static void ShowErrors( ValidationResult t, MessageBoxOptions e )
    {
        ShowErrors( new List<ValidationResult>() { t }, e );
    }

    public static void ShowErrors( List<ValidationResult> t, MessageBoxOptions e )
    {
        // check for errors and pass on
        var errors = new List<ValidationFailure>();
        t.ForEach( it => errors.AddRange( it.Errors ) );
        ShowErrors( errors, e );
    }

    public static void ShowErrors( List<ValidationFailure> t, MessageBoxOptions e )
    {
        if ( t == null || t.Count == 0 )
        {
            return;
        }

        var sb = new StringBuilder();

        // The tag, when present, comes first in the dialog body, above the messages.
        if ( e.GetTag() != null )
            sb.AppendLine( e.GetTag() );

        var s = JoinErrorMessages( t );

        // Shows no dialog when every failure has an empty message, even though the list was not
        // empty.
        if ( s.Length > 0 )
        {
            sb.Append( s );
            var d = sb.ToString();

            MessageBoxDialog.ButtonSpec[] mbcField = new[]
            {
                new MessageBoxDialog.ButtonSpec
                {
                    Text = SettingsCatalog.Translate( StringResolver.Decode( 344115989 ) ),
                    ButtonType = MessageBoxButtonKind.OK
                }
            };
            // Each null option falls back to a default: the default caption, the default
            // description, or a single translated OK button.
            MessageBoxDialog.ShowMessageBox(
                e.GetTitle() ?? defaultCaption,
                e.GetDescription() ?? defaultValidationCaption,
                d,
                e.GetKind(),
                e.GetCallback(),
                e.GetButtons() ?? mbcField );
        }
    }

    private static string JoinErrorMessages( List<ValidationFailure> errors )
    {
        var sb = new StringBuilder( rptStringBuilderSize );

        foreach ( var i in errors )
        {
            // Failures with a null or empty message are skipped, so the summary holds one line per
            // non-empty message.
            if ( !string.IsNullOrEmpty( i.ErrorMessage ) )
            {
                sb.AppendLine( i.ErrorMessage );
            }
        }

        return sb.ToString();
    }
    private static void AppendFailureDetails( ValidationFailure e, ref StringBuilder sb )
    {
        sb.AppendLine( StringResolver.Decode( 344136072 ) );
        sb.AppendLine( StringResolver.Decode( 344136158 ) + e.ErrorMessage );
        sb.AppendLine( StringResolver.Decode( 344136176 ) + e.ErrorCode );
        sb.AppendLine( string.Format( StringResolver.Decode( 344136165 ), e.Severity ) );
        sb.AppendLine( StringResolver.Decode( 344135704 ) + e.PropertyName );
        sb.AppendLine( string.Format( StringResolver.Decode( 344135730 ), e.AttemptedValue ) );
        sb.AppendLine( StringResolver.Decode( 344117139 ) );
        sb.AppendLine();
    }
}
