/*
 * Turns FluentValidation failures into text and sends it either to the error log or to a message
 * box. ReportValidationResults flattens the errors of the results into one list and hands it to
 * ReportFailures, which writes a detailed block per failure to the ErrorLogger.
 * CollectErrorMessages and the ShowFailures overloads flatten the same way but keep only the
 * message lines. ShowFailures puts those lines in a dialog whose title, text, icon, close handler
 * and buttons come from the ClientConfig, with fixed fallbacks when a value is null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using FluentValidation.Results;
using static TalbeZa.SharedCommands.MessageBoxCommands;

[ComVisible(false)]
public static class ValidationReports
{
    /// <summary>
    /// Starting capacity of the message builder in characters; longer text still fits because the
    /// builder grows.
    /// </summary>
    private static readonly int _msgBuilderInitialBuffer = 500;
    /// <summary>
    /// Used as the dialog title and text only when the config returns null for them.
    /// </summary>
    private static readonly string _shortDefaultTitle = "Ups Error";
    private static readonly string _shortDefaultMessage = "Fino! Hai trovato un problema molto strano che non riusciamo a catalogare. \nNegli appunti è stato copiato il messaggio di errore. Ti Preghiamo di inviarlo insieme al file IFC a Calbedex Support in modo da poter analizzare il problema e venirne a capo.";


    /// <summary>
    /// Verifica se nella lista di errori di validazione ce ne sono di bloccanti e eventualmente visualizza un popup
    /// </summary>
    public static void ReportValidationResults(List<ValidationResult> validationResults)
    {
        List<ValidationFailure> lstFailures = new List<ValidationFailure>();

        // Only results with at least one error contribute, so results that passed add nothing.
        validationResults.Where(r => r.Errors.Any())
            .ToList()
            .ForEach(v => lstFailures.AddRange(v.Errors));

        ReportFailures(lstFailures, null);
    }

    public static void ReportFailures(List<ValidationFailure> lstFailures, object objectType)
    {
        // A null or empty list returns without logging anything.
        if (lstFailures == null || lstFailures.Count == 0)
            return;

        StringBuilder errMsg = new StringBuilder();
        // With objectType "Wall" the first line reads "For Wall; Error(s):"; with null it is just
        // "Error".
        String title = objectType != null ? $"For {objectType}; Error(s):" : "Error";
        errMsg.AppendLine(title);

        lstFailures.ForEach(f => AppendValidationFieldMessage(f, ref errMsg));

        // The flag that has the logger show the entry is raised only while the session has project
        // access and only when at least one failure has Error severity; warnings alone never set it.
        bool isDebug = AppSession.HasProjectAccess() && lstFailures.Exists(f => f.Severity == FluentValidation.Severity.Error);

        ErrorLogger.GetInstance().Log(errMsg.ToString(), null, isDebug, true);
    }

    /// <summary>
    /// Rende una stringa contenente l'errore di validazione
    /// </summary>
    public static String CollectErrorMessages(List<ValidationResult> validationResults)
    {
        List<ValidationFailure> lstFailures = new List<ValidationFailure>();

        // A null list throws here; results without errors add nothing, so the result can be an
        // empty string.
        validationResults.ForEach(v => lstFailures.AddRange(v.Errors));

        return GetErrorBlockingValidationString(lstFailures);
    }

    public static bool IsTrueString(String value)
    {
        // The lowered value is compared with one resource string; a null value throws.
        String newString = value.ToLower();

        if (newString == ResourceStrings.Get(445912899))
            return true;

        return false;
    }

    public static void ShowResult(ValidationResult mapping, ClientConfig config)
    {
        ShowFailures(new List<ValidationResult>() { mapping }, config);
    }

    public static void ShowFailures(List<ValidationResult> mappings, ClientConfig config)
    {
        List<ValidationFailure> lstFailures = new List<ValidationFailure>();

        mappings.ForEach(v => lstFailures.AddRange(v.Errors));

        ShowFailures(lstFailures, config);
    }

    public static void ShowFailures(List<ValidationFailure> lstFailures, ClientConfig config)
    {
        if (lstFailures == null || lstFailures.Count == 0)
            return;

        StringBuilder errMsg = new StringBuilder();
        // The callback path, when present, becomes the first line above the failure messages.
        if (config.GetCallbackPath() != null)
            errMsg.AppendLine(config.GetCallbackPath());

        String strErrMsg = GetErrorBlockingValidationString(lstFailures);
        // Skips the dialog when every failure has an empty message, even though the list itself
        // was not empty.
        if (strErrMsg.Length <= 0)
            return;

        errMsg.Append(strErrMsg);
        String message = errMsg.ToString();

        // Single OK button whose label is resolved through PathHelper, used only when the config
        // gives no buttons.
        MessageBoxDialog.ButtonSpec[] defaultButtons = new MessageBoxDialog.ButtonSpec[]
        {
            new MessageBoxDialog.ButtonSpec() { Text = PathHelper.Resolve(ResourceStrings.Get(446023105)), ButtonType = MessageBoxButtonKind.OK }
        };

        // Each config value that comes back null falls back to the default title, the default text
        // or the default buttons.
        MessageBoxDialog.ShowMessageBox(
            config.GetEndpointUrl() ?? _shortDefaultTitle,
            config.GetClientSecret() ?? _shortDefaultMessage,
            message,
            config.GetIconKind(),
            config.GetCloseHandler(),
            config.GetRules() ?? defaultButtons);
    }

    /// <summary>
    /// Rende una stringa di tipo human readable con gli errori di validazione
    /// </summary>
    private static String GetErrorBlockingValidationString(List<ValidationFailure> lstFailures)
    {
        StringBuilder errMsg = new StringBuilder(_msgBuilderInitialBuffer);
        foreach (ValidationFailure fail in lstFailures)
        {
            // Null or empty messages are skipped, so two failures with one blank message yield a
            // single line.
            if (String.IsNullOrEmpty(fail.ErrorMessage))
                continue;

            errMsg.AppendLine(fail.ErrorMessage);
        }
       
        return errMsg.ToString();
    }

    /// <summary>
    /// Writes a separator line, five labelled lines with message, code, severity, property and
    /// attempted value, a second separator, and a blank line.
    /// </summary>
    private static void AppendValidationFieldMessage(ValidationFailure lstFailure, ref StringBuilder errMsg)
    {
        errMsg.AppendLine("________________________");
        errMsg.AppendLine($"ErrorMessage: {lstFailure.ErrorMessage}");
        errMsg.AppendLine($"ErrorCode: {lstFailure.ErrorCode}");
        errMsg.AppendLine($"FieldValue Severity: ({lstFailure.Severity})");
        errMsg.AppendLine($"FieldValue Property: {lstFailure.PropertyName}");
        errMsg.AppendLine($"FieldValue AttemptedValue: ({lstFailure.AttemptedValue})");
        errMsg.AppendLine("________________________");
        errMsg.AppendLine();
    }
}
