internal interface IWizardPage
{
    /// <summary>
    /// Write-only; the wizard sets the session before the page is activated.
    /// </summary>
    BoxUpload.UploadSession Options { set; }
    string Title { get; }
    bool NextEnabled { get; }
    /// <summary>
    /// When SkipPage is true the wizard moves past the page.
    /// </summary>
    bool SkipPage { get; }
    /// <summary>
    /// Activate and Deactivate come in pairs as the user enters and leaves a page.
    /// </summary>
    void Activate();
    void Deactivate();
}
