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
    /// The wizard calls Activate on the shown page when the user presses Next, so the page stores
    /// its choices, and Deactivate on each page it moves to, so the page loads.
    /// </summary>
    void Activate();
    void Deactivate();
}
