/*
 * Request record of kind, name, description and BuildStep entries, built by two factory methods.
 */
using System.Collections.Generic;

public sealed class ReportRequest
{
    public ExportOutcome Kind;
    public List<BuildStep> Entries;
    public string Name;
    public string Description;

    /// <summary>
    /// Shortcut for a message report: Kind is fixed to ExportOutcome.Message and Name to an empty
    /// string, and the caller's list is stored as the same reference.
    /// </summary>
    public static ReportRequest Create(string description, List<BuildStep> entries)
    {
        return new ReportRequest
        {
            Entries = entries,
            Kind = ExportOutcome.Message,
            Name = string.Empty,
            Description = description
        };
    }

    public static ReportRequest CreateFull(ExportOutcome kind, string name, List<BuildStep> entries, string description)
    {
        return new ReportRequest
        {
            Entries = entries,
            Kind = kind,
            Name = name,
            Description = description
        };
    }
}
