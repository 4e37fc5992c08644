using System.Collections.Generic;

/// <summary>
/// A request to show a view in Revit: the view's name and the elements to hide and to show. It is
/// queued to the host's external event and handed to an IViewManager there.
/// </summary>
internal sealed class ExportRequest<T>
{
    public string ViewName;

    public List<T> HiddenElements;

    public List<T> VisibleElements;
}
