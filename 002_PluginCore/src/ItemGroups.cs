using System.Collections.Generic;

internal sealed class ItemGroups
{
    private readonly List<ConfigEntry> primary;
    private readonly List<ConfigEntry> secondary;

    /// <summary>
    /// A missing secondary list becomes an empty list, so GetSecondary never returns null; primary
    /// is stored as given.
    /// </summary>
    public ItemGroups(List<ConfigEntry> primary, List<ConfigEntry> secondary = null)
    {
        this.primary = primary;
        this.secondary = secondary ?? new List<ConfigEntry>();
    }

    public List<ConfigEntry> GetPrimary()
    {
        return primary;
    }

    public List<ConfigEntry> GetSecondary()
    {
        return secondary;
    }
}
