/// <summary>
/// What CsvReader makes of an empty line: a record without columns, nothing, or the end of the
/// input.
/// </summary>
public enum EmptyLineBehavior
{
    NoColumns,
    Ignore,
    EndOfFile
}
