/// <summary>
/// Declares no members, so all ExportOptions validation comes from ValidatorBase.
/// </summary>
internal sealed class ItemValidator : ValidatorBase<ExportOptions>
{
}
