namespace BoxUpload
{
    /// <summary>
    /// Raised by a wizard page when its list selection changes or it asks to be reloaded
    /// (ViewSelectionControl, SummaryPage); the page is read back by the listener.
    /// </summary>
    public delegate void SelectionChangedHandler();

    /// <summary>
    /// Raised when a page's step completes: a login succeeded, a mapping was applied
    /// (LoginPage, LevelMappingView, RoomMappingView, ExportPage).
    /// </summary>
    public delegate void ProgressCallback();
}
