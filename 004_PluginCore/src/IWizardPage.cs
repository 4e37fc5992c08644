/*
 * Contract for one wizard step: options, title, navigation flags, enter/leave.
 */
using App.Converters;

internal interface IWizardPage
{
    ImportOptions Options { set; }

    string Title { get; }

    bool NextEnabled { get; }

    bool SkipPage { get; }

    void OnEnter();

    void OnLeave();
}
