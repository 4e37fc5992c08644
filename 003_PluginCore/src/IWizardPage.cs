internal interface IWizardPage
{
    App.Converters.WizardOptions Options { set; }
    string Title { get; }
    bool NextEnabled { get; }
    bool SkipPage { get; }
    void OnEnter();
    void OnLeave();
}
