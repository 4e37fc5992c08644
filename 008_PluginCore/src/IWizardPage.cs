/// <summary>
/// Wizard page contract: write-only options, title, navigation flags, selection export and site
/// loading.
/// </summary>
internal interface IWizardPage
{
    App.Bim.Properties.WizardOptions Options { set; }
    string Title { get; }
    bool NextEnabled { get; }
    bool SkipPage { get; }
    void ExportSelection();
    void LoadSites();
}
