/*
 * Supplies a fixed type name string for the base item.
 */
using SetupWizard;

internal sealed class LabelledItem : ItemBase
{
    protected override string TypeName
    {
        get
        {
            return "RalviBex，版本=1.0.0.0，文化=中性，PublicKeyToken=null";
        }
    }
}
