/*
 * Overrides the client service namespace with a value read from the string table.
 */
using SetupWizard;

internal sealed class PluginServiceNamespace : ItemBase
{
    public override string ClientServiceNamespace => StringTable.GetString(-417491708);
}
