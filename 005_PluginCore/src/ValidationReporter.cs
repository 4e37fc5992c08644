/*
 * Gathers FluentValidation failures from one or more results and reports them in one of two ways:
 * as a detailed log entry through AppLogger, or as a message box listing error messages. Both
 * paths flatten the results into one failure list and return silently when that list is null or
 * empty. The log path writes a block per failure with code, severity, property and attempted
 * value. The message-box path shows only non-empty messages and falls back to a default title, a
 * default message and an OK button when the settings omit them.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using TalbeZa.SharedCommands;
using FluentValidation;
using FluentValidation.Results;

[ComVisible(false)]
public static class ValidationReporter
{
    /// <summary>
    /// Starting size for the builder in FormatFailures; longer text simply grows it.
    /// </summary>
    private static readonly int InitialCapacity = 500;
    private static readonly string DefaultTitle = StringTable.cxg(-417512486);
    private static readonly string DefaultMessage = StringTable.cxg(-417564900);

    public static void ReportErrors(List<ValidationResult> results)
    {
        List<ValidationFailure> failures = new List<ValidationFailure>();
        foreach (ValidationResult result in results.Where(r => r.Errors.Any()))
        {
            failures.AddRange(result.Errors);
        }
        LogFailures(failures, null);
    }

    public static void LogFailures(List<ValidationFailure> failures, object context)
    {
        if (failures == null || failures.Count == 0)
        {
            return;
        }

        StringBuilder builder = new StringBuilder();
        // A null context uses a fixed header; otherwise the context is formatted into the header.
        string header = context != null ? string.Format(StringTable.cxg(-417575178), context) : StringTable.cxg(-417575276);
        builder.AppendLine(header);
        failures.ForEach(failure => AppendFailure(failure, ref builder));

        // The error flag passed to Log is true only when a project is open and at least one
        // failure has Severity.Error, so warnings alone give false.
        bool hasErrors = UserSession2.HasOpenProject() && failures.Exists(failure => failure.Severity == Severity.Error);
        AppLogger.GetInstance().Log(builder.ToString(), null, hasErrors, true);
    }

    public static string FormatResults(List<ValidationResult> results)
    {
        List<ValidationFailure> failures = new List<ValidationFailure>();
        // Unlike ReportErrors, no filtering is done here, because results without errors add
        // nothing anyway.
        results.ForEach(result => failures.AddRange(result.Errors));
        return FormatFailures(failures);
    }

    public static bool IsEnabledText(string text)
    {
        // The comparison uses the lowercased text, so any casing of the table string matches, and
        // a null text throws.
        return text.ToLower() == StringTable.cxg(-417575383);
    }

    public static void ShowErrors(ValidationResult result, MessageBoxSettings settings)
    {
        ShowErrors(new List<ValidationResult> { result }, settings);
    }

    public static void ShowErrors(List<ValidationResult> results, MessageBoxSettings settings)
    {
        List<ValidationFailure> failures = new List<ValidationFailure>();
        results.ForEach(result => failures.AddRange(result.Errors));
        ShowErrors(failures, settings);
    }

    public static void ShowErrors(List<ValidationFailure> failures, MessageBoxSettings settings)
    {
        if (failures == null || failures.Count == 0)
        {
            return;
        }

        StringBuilder builder = new StringBuilder();
        if (settings.GetDetails() != null)
        {
            builder.AppendLine(settings.GetDetails());
        }

        string failureText = FormatFailures(failures);
        // If every failure has an empty message, nothing is shown, even when the settings supply
        // details.
        if (failureText.Length <= 0)
        {
            return;
        }
        builder.Append(failureText);
        string details = builder.ToString();

        MessageBoxService.ButtonSpec[] defaultButtons =
        {
            new MessageBoxService.ButtonSpec
            {
                ButtonText = Localizer.dbp(StringTable.cxg(-417489749)),
                ButtonType = MessageBoxCommands.MessageBoxButtonType.Ok
            }
        };

        MessageBoxService.Show(
            settings.GetTitle() ?? DefaultTitle,
            settings.GetMessage() ?? DefaultMessage,
            details,
            settings.GetIcon(),
            settings.GetCallback(),
            settings.GetItems() ?? defaultButtons);
    }

    private static string FormatFailures(List<ValidationFailure> failures)
    {
        StringBuilder builder = new StringBuilder(InitialCapacity);
        foreach (ValidationFailure failure in failures)
        {
            if (string.IsNullOrEmpty(failure.ErrorMessage))
            {
                continue;
            }
            builder.AppendLine(failure.ErrorMessage);
        }
        return builder.ToString();
    }

    /// <summary>
    /// Each failure becomes a fixed block of an opening line, message, code, severity, property,
    /// attempted value, closing line and a blank separator.
    /// </summary>
    private static void AppendFailure(ValidationFailure failure, ref StringBuilder builder)
    {
        builder.AppendLine(StringTable.cxg(-417575370));
        builder.AppendLine(StringTable.cxg(-417575328) + failure.ErrorMessage);
        builder.AppendLine(StringTable.cxg(-417575346) + failure.ErrorCode);
        builder.AppendLine(string.Format(StringTable.cxg(-417575333), failure.Severity));
        builder.AppendLine(StringTable.cxg(-417575002) + failure.PropertyName);
        builder.AppendLine(string.Format(StringTable.cxg(-417575028), failure.AttemptedValue));
        builder.AppendLine(StringTable.cxg(-417490899));
        builder.AppendLine();
    }
}
