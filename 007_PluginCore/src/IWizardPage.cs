internal interface IWizardPage
{
    PririLor.Ui.WizardPageOptions Options { set; }

    string Title { get; }

    bool NextEnabled { get; }

    bool SkipPage { get; }

    void ShowPage();

    void CommitPage();
}
