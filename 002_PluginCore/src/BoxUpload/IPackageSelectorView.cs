namespace BoxUpload
{
    /// <summary>
    /// The wizard pages that choose what goes into the box package (ExportWizardPage,
    /// ViewSelectionControl, ColumnSettingsView, SummaryPage): SetupWizard keeps them in its
    /// IWizardPage array with the other pages and steps through them the same way.
    /// </summary>
    internal interface IPackageSelectorView : IWizardPage
    {
    }
}
