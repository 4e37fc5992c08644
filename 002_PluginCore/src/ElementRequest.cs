/*
 * Holds one request as a title, a subtitle, an outcome kind and a list of build steps, filled by
 * one of two static factories because the class has only the default constructor.
 */
using System.Collections.Generic;

#nullable disable
public sealed class ElementRequest
{
    public ExportOutcome Kind;

    public List<BuildStep> Items;

    public string Subtitle;

    public string Title;

    /// <summary>
    /// Sets Kind to Info and Subtitle to the empty string, and stores the given items list itself
    /// rather than a copy.
    /// </summary>
    public static ElementRequest Create(string title, List<BuildStep> items)
    {
        ElementRequest request = new ElementRequest();
        request.Items = items;
        request.Kind = ExportOutcome.Info;
        request.Subtitle = string.Empty;
        request.Title = title;
        return request;
    }

    public static ElementRequest CreateWithKind(ExportOutcome kind, string subtitle, List<BuildStep> items, string title)
    {
        ElementRequest request = new ElementRequest();
        request.Items = items;
        request.Kind = kind;
        request.Subtitle = subtitle;
        request.Title = title;
        return request;
    }
}
