// Parameterless callbacks of the setup wizard: VoidCallback (login form, pages' reload hooks) and
// ExportFinishedHandler (a page tells its wizard that its state changed or an export is wanted).

public delegate void VoidCallback();

public delegate void ExportFinishedHandler();
